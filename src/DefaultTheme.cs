#pragma warning disable 1591
using belreren.Themes;
using System.Windows;
using System.Windows.Controls;

[SingleUse]
public sealed class DefaultTheme : Theme
{
	public DefaultTheme()
	{
		Name = StringResolver.ResolveString(2108065499);
	}

	/// <summary>
	/// Each call returns a new instance; nothing is cached.
	/// </summary>
	public static DefaultTheme Create() => new DefaultTheme();
}
#pragma warning restore 1591
