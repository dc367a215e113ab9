using System;

namespace IxreVio.Tims.Managers.Contracts
{
	/// <summary>
	/// Start and stop notices for long-running work that must keep going in the background.
	/// </summary>
	public interface IBackgroundManager
	{
		void StartIosBackgroundOperation(Guid taskId, string taskDescription);

		void StopIosBackgroundOperation(Guid taskId, string taskDescription);
	}
}
