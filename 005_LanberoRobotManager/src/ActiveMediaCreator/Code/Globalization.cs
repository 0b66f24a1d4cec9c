/*
 * Looks up a string by key in the "Translations" resource of the ActiveMediaCreator assembly,
 * using the localize dictionary's culture at the time of the call.
 */
namespace Lanbero.RobotManager.ActiveMediaCreator.Code
{
    public static class Globalization
    {
        public static string GetLocalizedString(string tagName)
        {
            return WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.GetLocalizedObject<string>(
                "Lanbero.RobotManager.ActiveMediaCreator",
                "Translations",
                tagName,
                WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture);
        }
    }
}
