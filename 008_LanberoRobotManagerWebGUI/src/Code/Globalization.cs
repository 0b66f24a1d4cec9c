/*
 * The interface texts of the WebGUI: the Translations dictionary of this assembly in the culture
 * that WPFLocalizeExtension holds (set from the server's "LanguageSelection" value).
 */
namespace Lanbero.RobotManager.WebGUI.Code
{
    public static class Globalization
    {
        public static string GetLocalizedString(string tagName)
        {
            return WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.GetLocalizedObject<string>(
                "Lanbero.RobotManager.WebGui",
                "Translations",
                tagName,
                WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture);
        }
    }
}
