/*
 * Builds a new Style at XAML load time by looking up each space-separated key as a static resource
 * and merging the found styles into it in the given order. The token {ThemeStyle} stands for the
 * target element's own type.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace App.Player {
    /// <summary>
    /// 使一个样式隐式扩展另一个样式
    /// </summary>
    [MarkupExtensionReturnType(typeof (Style))]
    public sealed class MergedStyleExtension : MarkupExtension {
        private readonly string[] keys;
         
        public MergedStyleExtension(string Keys) {
            if (string.IsNullOrWhiteSpace(Keys)) {
                throw new ArgumentNullException("Keys");
            }
            // RemoveEmptyEntries drops repeated spaces, so "A  B" yields two keys.
            keys = Keys.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (keys.Length <= 0) {
                throw new ArgumentException();
            }
        }
        public override object ProvideValue(System.IServiceProvider serviceProvider) {
            var merged = new Style();
            // The target object's runtime type is the key WPF uses for implicit type styles; every
            // other name stays a string key.
            foreach (object key in from name in keys let id = name == "{ThemeStyle}" ? (object)((IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget))).TargetObject.GetType() : name select id) {
                var style = new StaticResourceExtension(key).ProvideValue(serviceProvider) as Style;
                // A key that resolves to a resource that is not a Style throws rather than being
                // skipped.
                if (style == null) {
                    throw new ArgumentException();
                }

                // Styles are merged one after another in key order.
                StyleExtensions.MergeStyle(merged, style);
            }
            return merged;
        }
    }
}
