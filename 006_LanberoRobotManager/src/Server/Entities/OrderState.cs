/*
 * Groups order states into numeric bands: pausing, progress and completion, replay, retry and
 * failure, then abort states from 110.
 */
namespace Lanbero.RobotManager.Server.Entities
{
	public enum OrderState
	{
		Pausing = 10,
		Paused = 20,

		InProgress = 30,
		SuccessfullyCompleted = 40,

		Replay = 50,
		Retry = 60,
		Failed = 70,
		FailedPartially = 80,

		Aborting = 110,
		AbortingFromPause = 120,
		Aborted = 130,
	}
}
