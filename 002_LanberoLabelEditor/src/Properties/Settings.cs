/*
 * The editor's user settings: UsedUILanguage is the interface language ("en" or "de") that the
 * application sets as culture at start.
 */
using System.Configuration;

namespace Lanbero.LabelEditor.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("en")]
        public string UsedUILanguage
        {
            get { return (string)this["UsedUILanguage"]; }
            set { this["UsedUILanguage"] = value; }
        }
    }
}
