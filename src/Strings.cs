using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

[DebuggerNonUserCode]
[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
internal sealed class Strings
{
  private static ResourceManager resourceMan;
  private static CultureInfo resourceCulture;

  internal Strings() { }

  internal static ResourceManager GetResourceManager()
  {
    if (Strings.resourceMan == null)
    {
      ResourceManager resourceManager = new ResourceManager(StringResolver.ResolveString(2108094894), typeof (Strings).Assembly);
      Strings.resourceMan = resourceManager;
    }
    return Strings.resourceMan;
  }

  internal static CultureInfo GetCulture() => Strings.resourceCulture;

  internal static void SetCulture(CultureInfo culture) => Strings.resourceCulture = culture;
}
