using System.Windows;
using System.Windows.Controls;
//Holds a text value together with its change handler and owning element.
public sealed class TextBindingState
{
    private string title; 
    private TextChangedEventHandler textChangedHandler;
    private UIElement toolbar;
    public string GetTitle() => title; public void SetTitle(string value) => title = value;
    public TextChangedEventHandler GetSearchHandler() => textChangedHandler; public void SetSearchHandler(TextChangedEventHandler value) => textChangedHandler = value;
    public UIElement GetToolbar() => toolbar; public void SetToolbar(UIElement value) => toolbar = value;
}
