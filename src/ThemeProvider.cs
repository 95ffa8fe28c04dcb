using belreren.Themes;
//Gives access to the built-in themes.
public sealed class ThemeProvider
{
    public static Theme GetDarkTheme() => DefaultTheme2.Create();
    public static Theme GetBlackTheme() => DefaultTheme4.Create();
    public static Theme GetBlueTheme() => DefaultTheme3.Create();
    public static Theme GetGrayTheme() => DefaultTheme.Create();
}
