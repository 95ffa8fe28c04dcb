using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
//Extension methods for walking the element tree.
public static class VisualTreeExtensions
{
    public static IEnumerable<DependencyObject> Ancestors(this DependencyObject element) { 
        for (var parent = element.GetParentObject(); parent != null; parent = parent.GetParentObject()) { yield return parent; } 
    }
    internal static IEnumerable<T> Children<T>(this DependencyObject element) where T : class
    { IEnumerable<DependencyObject> descendants = Descendants(element); foreach (var descendant in descendants)
        { if (descendant is T match) { yield return match; } } }
    public static IEnumerable<DependencyObject> Descendants(this DependencyObject element)
        { for (var index = 0; index < VisualTreeHelper.GetChildrenCount(element); index++) {
                DependencyObject child = VisualTreeHelper.GetChild(element, index); yield return child;
                foreach (DependencyObject descendant in child.Descendants()) { yield return descendant; } } }
    [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        private static DependencyObject GetParentObject(this DependencyObject element) {
            DependencyObject parent = VisualTreeHelper.GetParent(element); 
                parent ??= element is FrameworkElement frameworkElement ? frameworkElement.Parent : null;
            return parent; } }
