/*
 * Copies the setters, triggers and resources of a style and of its BasedOn chain into another
 * style.
 */
using System;
using System.Windows;

internal static class StyleExtensions
{
  public static void MergeStyle(this Style style, Style other)
  {
    if (style == null)
      throw new ArgumentNullException(StringResolver.ResolveString(2108094963));
    if (other == null)
      throw new ArgumentNullException(StringResolver.ResolveString(2108096004));
    // Narrows the target type, for example from Control to Button. Unrelated or broader types
    // leave it unchanged.
    if (style.TargetType.IsAssignableFrom(other.TargetType))
      style.TargetType = other.TargetType;
    // Base styles merge first, so other's own setters come after theirs and its resources
    // overwrite theirs.
    if (other.BasedOn != null)
      style.MergeStyle(other.BasedOn);
    foreach (SetterBase setter in other.Setters)
      style.Setters.Add(setter);
    foreach (TriggerBase trigger in other.Triggers)
      style.Triggers.Add(trigger);
    foreach (object key in other.Resources.Keys)
      style.Resources[key] = other.Resources[key];
  }
}
