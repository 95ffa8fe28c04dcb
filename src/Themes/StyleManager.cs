using System;
using System.Windows;

namespace belreren.Themes
{
    /// <summary>
    /// Switches the theme dictionary merged into the application resources.
    /// </summary>
    public static class StyleManager
    {
        public static void SetAppTheme(Theme theme) => SetAppTheme(Application.Current.Resources, theme);

        /// <summary>
        /// Replaces the theme dictionary (the first merged dictionary) of the given resources.
        /// </summary>
        public static void SetAppTheme(ResourceDictionary resources, Theme theme)
        {
            resources.MergedDictionaries[0] = new ResourceDictionary { Source = new Uri("/belreren;component/Themes/" + theme.Name + ".xaml", UriKind.Relative) };
        }
    }
}
