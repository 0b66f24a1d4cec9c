/*
 * Looks up interface texts by tag in the assembly's "Translations" resource, using whatever
 * culture LocalizeDictionary currently holds. Code-behind can get the same strings that XAML
 * bindings show.
 */
using System;

using WPFLocalizeExtension;
using WPFLocalizeExtension.Engine;
using System.Windows.Controls;

namespace Lanbero.LabelEditor.Code
{
    public static class Globalization
    {

        /// <summary>
        /// Returns a resource string in the current language.
        /// </summary>
        /// <param name="tagName">Tag to search for in the string resource.</param>
        /// <returns>The localized string or null if none found.</returns>
        public static string GetLocalizedString(string tagName)
        {
            // Get source resource file name.
            var assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name; // Get current assembly

            // Get translated string.
            String result = LocalizeDictionary.Instance.GetLocalizedObject<string>(assemblyName, "Translations", tagName, LocalizeDictionary.Instance.Culture);
            // The culture comes from the App constructor's setting, so calls made before that
            // point resolve in the default culture.
            return result;
        }
    }
}
