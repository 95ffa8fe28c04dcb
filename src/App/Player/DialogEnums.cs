//Answers of the message and unlock pages, the message page's button mode and the player's repeat mode.
namespace App.Player
{
    public enum LoginResult { Ok = 0, Cancel, NoChange }
    /// <summary>
    /// Fixed is the only mode; a null PanelMode selects the single-button layout.
    /// </summary>
    public enum PanelMode { Fixed = 0 }
    public enum RepeatMode { None = 0, All = 1, One = 2 }
}
