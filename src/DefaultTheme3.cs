using belreren.Themes;

/// <summary>
/// Defines the Blue theme.
/// 
/// </summary>
public sealed class DefaultTheme3 : Theme {
    /// <summary>
    /// Initializes a new instance of the <see cref="DefaultTheme3" /> class.
    /// </summary>
    public DefaultTheme3() {
        // Each instance sets its own Name, and Create returns a new instance on every call.
        Name = StringResolver.ResolveString(2108065479);
    }

    /// <summary>
    /// Creates a new instance of the theme.
    /// </summary>
    public static DefaultTheme3 Create() => new DefaultTheme3();
}
