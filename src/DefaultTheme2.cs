using belreren.Themes;

/// <summary>
/// Defines the Dark theme.
/// 
/// </summary>
public sealed class DefaultTheme2 : Theme {
    /// <summary>
    /// Initializes a new instance of the <see cref="DefaultTheme2" /> class.
    /// </summary>
    public DefaultTheme2() {
        // Each instance sets its own Name, and Create returns a new instance on every call.
        Name = StringResolver.ResolveString(2108077277);
    }

    /// <summary>
    /// Creates a new instance of the theme.
    /// </summary>
    public static DefaultTheme2 Create() => new DefaultTheme2();
}
