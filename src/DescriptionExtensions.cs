/*
 * Reads the Description attribute text of a LoadingIndicatorMode value by reflection.
 */
using belreren.Controls.Loaders;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

internal static class DescriptionExtensions
{
  public static string GetDescription(this LoadingIndicatorMode mode)
  {
    // An undefined value names no member, so FirstOrDefault gives null and so does the result.
    DescriptionAttribute customAttribute = mode.GetType().GetMember(mode.ToString()).FirstOrDefault<MemberInfo>()?.GetCustomAttribute<DescriptionAttribute>();
    return customAttribute == null ? null : customAttribute.Description;
  }
}
