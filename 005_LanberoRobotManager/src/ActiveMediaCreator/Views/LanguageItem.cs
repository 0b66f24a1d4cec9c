/*
 * A plain data item pairing a language key with a description; both properties start null.
 */
namespace Lanbero.RobotManager.ActiveMediaCreator.Views
{
	public class LanguageItem
	{
		public string LanguageKey { get; set; }
		public string Description { get; set; }

		public LanguageItem()
		{
		}
	}
}
