using System;
using System.Windows.Markup;

internal sealed class StaticTextExtension : MarkupExtension
{
	private static StaticTextExtension active;
	private static StaticTextExtension inactive;

	public string Name => name;

	private readonly string name;

	/// <summary>
	/// ctor
	/// </summary>
	private StaticTextExtension(string value)
	{
		// Blank or whitespace values are rejected, so Name is never empty.
		if (string.IsNullOrWhiteSpace(value))
		{
			throw new ArgumentNullException(StringResolver.ResolveString(2108078901));
		}

		name = value;
	}

	/// <summary>
	/// Created on first request and reused for every later call.
	/// </summary>
	public static StaticTextExtension GetActive() => active ?? (active = new StaticTextExtension(StringResolver.ResolveString(2108078926)));

	public static StaticTextExtension GetInactive() => inactive ?? (inactive = new StaticTextExtension(StringResolver.ResolveString(2108078939)));

	/// <summary>
	/// XAML receives the stored name itself as the value.
	/// </summary>
	public override object ProvideValue(IServiceProvider serviceProvider)
	{
		return Name;
	}
}
