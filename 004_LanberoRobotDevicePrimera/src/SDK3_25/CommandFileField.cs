/*
 * A name and value pair whose value starts empty when built from a name.
 */
namespace Lanbero.RobotDevice.Primera.SDK3_25
{
	public struct CommandFileField
	{
		public string Name { get; set; }
		public string Value { get; set; }

		public CommandFileField(string thisName) : this()
		{
			this.Name = thisName;
			this.Value = "";
		}
	}
}
