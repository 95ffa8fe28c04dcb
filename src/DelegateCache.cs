using System;
using System.Windows.Controls;
using App.Player;
//Holds the delegates the player page hands to the collection and dispatcher helpers.
public sealed class DelegateCache
{
    public static readonly DelegateCache Instance = new DelegateCache();
    /// <summary>
    /// True only for a checked MenuItem. Any other object gives false.
    /// </summary>
    public readonly Func<object, bool> IsCheckedItem = item => item is MenuItem menuItem && menuItem.IsChecked;
    /// <summary>
    /// Bound to MainWindow2.RemoveLastPage when Instance is created.
    /// </summary>
    public readonly Action AfterRelease = MainWindow2.RemoveLastPage;
}
