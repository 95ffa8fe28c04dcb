using System.Linq;

namespace belreren.Themes
{
    /// <summary>
    /// A colour theme of the program, known by its name.
    /// </summary>
    public abstract class Theme
    {
        public string Name { get; set; }

        /// <summary>
        /// Returns the built-in theme with the given name, or null when there is none.
        /// </summary>
        public static Theme FromName(string name) => new[] { ThemeProvider.GetDarkTheme(), ThemeProvider.GetBlackTheme(), ThemeProvider.GetBlueTheme(), ThemeProvider.GetGrayTheme() }.FirstOrDefault(theme => theme.Name == name);
    }
}
