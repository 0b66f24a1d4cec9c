/*
 * Orders operation stages by numeric value; most stages in progress sit on multiples of ten, with
 * their completed counterparts five higher.
 */
namespace Lanbero.RobotManager.Server.Entities
{
	public enum Operation
	{
		Idle = 0,

		CollectingData = 20,

		DataCollected = 25,

		PackagingData = 30,

		DataPackaged = 35,

		CompilingMediaContent = 40,

		MediaContentCompiled = 45,

		EncryptingMediaContent = 50,

		MediaContentEncrypted = 55,

		CreatingLabel = 60,

		LabelCreated = 65,

		ReadyToBurn = 70,

		ProcessingByBurnDevice = 80,

		ProcessedByBurnDevice = 85,

		SuccessfullyCompleted = 100,

		/// <summary>
		/// Abortable is 120, above SuccessfullyCompleted at 100, so it lies outside the 0 to 100
		/// run of stages.
		/// </summary>
		Abortable = 120
	}
}
