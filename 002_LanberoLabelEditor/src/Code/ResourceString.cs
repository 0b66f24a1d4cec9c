/*
 * XAML markup extension that passes ResourceKey to Globalization.GetLocalizedString and returns
 * the result as a plain string. The lookup happens once, when the markup is read, so later
 * language changes do not reach it.
 */
using System;
using System.Windows.Markup;
using System.Resources;

namespace Lanbero.LabelEditor.Code
{
    [MarkupExtensionReturnType(typeof(String))]
    public class ResourceString : MarkupExtension
    {
        [ConstructorArgument("resourceKey")]
        public string ResourceKey { get; set; }

        public ResourceString()
        { }

        public ResourceString(string resourceKey)
        {
            ResourceKey = resourceKey;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Globalization.GetLocalizedString(ResourceKey);
        }
    }
}
