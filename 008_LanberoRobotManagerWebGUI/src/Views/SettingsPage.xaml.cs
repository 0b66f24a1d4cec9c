/*
 * Defines a plain data item that pairs a language key with its displayed description for a
 * language choice.
 */
namespace Lanbero.RobotManager.WebGUI.Views
{
    using log4net;
    using Lanbero.RobotManager.WebGUI.DataServiceProxy;
    using System.Data.Services.Client;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Holds only two settable strings with no validation, so either can be null.
    /// </summary>
    public class LanguageItem
    {
        /// <summary>
        /// Gets or sets the language key.
        /// </summary>
        /// <value>The language key.</value>
        public string LanguageKey { get; set; }


        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; set; }
    }
}
