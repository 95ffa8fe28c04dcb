using System.Windows;
using System.Windows.Controls;
//Holds a text value together with its change handler and owning element.
public sealed class TextBindingState
{
    private string text; 
    private TextChangedEventHandler textChangedHandler;
    private UIElement owner;
    public string GetText() => text; public void SetText(string value) => text = value;
    public TextChangedEventHandler GetTextChangedHandler() => textChangedHandler; public void SetTextChangedHandler(TextChangedEventHandler value) => textChangedHandler = value;
    public UIElement GetOwner() => owner; public void SetOwner(UIElement value) => owner = value;
}
