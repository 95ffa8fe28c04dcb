/*
 * Theme whose display name comes from a resolved resource string.
 */
using belreren.Themes;

[SingleUse]
public sealed class DefaultTheme4 : Theme
{
  public DefaultTheme4() => this.Name = StringResolver.ResolveString(2108065456);

  public static DefaultTheme4 Create() => new DefaultTheme4();
}
