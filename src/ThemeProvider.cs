using belreren.Themes;
//Gives access to the built-in themes.
public sealed class ThemeProvider
{
    public static Theme GetFirstTheme() => DefaultTheme2.Create();
    public static Theme GetSecondTheme() => DefaultTheme4.Create();
    public static Theme GetThirdTheme() => DefaultTheme3.Create();
    public static Theme GetFourthTheme() => DefaultTheme.Create();
}
