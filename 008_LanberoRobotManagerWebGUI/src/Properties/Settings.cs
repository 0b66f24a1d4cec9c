/*
 * The WebGUI's settings: the address of the server's data service and how long finished orders
 * stay in the running list (minutes; 0 turns that off). Change them in the program's .config file.
 */
using System.Configuration;

namespace Lanbero.RobotManager.WebGUI.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("http://127.0.0.1:3333/RobotManager/")]
        public string ServiceUrl
        {
            get { return (string)this["ServiceUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("10")]
        public int ForceOrdersVisibleInMinutes
        {
            get { return (int)this["ForceOrdersVisibleInMinutes"]; }
        }
    }
}
