/*
 * XAML markup extension that returns the localized string for ResourceKey, resolved through
 * Globalization when the markup is evaluated.
 */
using System;
using System.Windows.Markup;

namespace Lanbero.RobotManager.ActiveMediaCreator.Code
{
    [MarkupExtensionReturnType(typeof(string))]
    public class ResourceString : MarkupExtension
    {
        /// <summary>
        /// Tells XAML serializers that the resourceKey constructor argument is stored in this
        /// property.
        /// </summary>
        [ConstructorArgument("resourceKey")]
        public string ResourceKey { get; set; }

        public ResourceString()
        {
        }

        public ResourceString(string resourceKey)
        {
            this.ResourceKey = resourceKey;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Globalization.GetLocalizedString(this.ResourceKey);
        }
    }
}
