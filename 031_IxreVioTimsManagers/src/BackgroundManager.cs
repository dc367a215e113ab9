/*
 * Queues iOS background-operation start and stop requests so another component can drain them, and
 * sends a messenger notice for each new entry. The start and stop methods wrap a task id and
 * description in a details object tagged with its action and pass it to the private add method.
 * That method enqueues only when the device platform is iOS. Consumers call
 * GetIosBackgroundOperationDetails repeatedly, getting entries in arrival order and null once the
 * queue is empty, while Clear drops anything still pending. One lock guards every access to the
 * queue.
 */
using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Interfaces.DeviceInformation;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.MessengerService.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Managers
{
	public class BackgroundManager : IBackgroundManager
	{
		#region fields

		/// <summary>
		/// Queue&lt;T&gt; is not thread-safe, so clearing, dequeuing and enqueuing all take this
		/// same lock.
		/// </summary>
		private readonly object mPadlock = new object();

		private readonly Queue<IosBackgroundOperationDetails> mIosBackgroundOperationDetailsQueue = new Queue<IosBackgroundOperationDetails>();

		private readonly LazyDependency<IDeviceInfo> mDeviceInfo = new LazyDependency<IDeviceInfo>();
		private readonly LazyDependency<IMessengerService> mMessengerService = new LazyDependency<IMessengerService>();

		#endregion
		
		#region properties

		/// <summary>
		/// Only stored here; nothing in this class reads or sets it.
		/// </summary>
		public bool IsIosInTheBackground { get; set; }

		protected IDeviceInfo DeviceInfo => mDeviceInfo.Value;
		protected IMessengerService MessengerService => mMessengerService.Value;
		
		#endregion

		#region methods

		public void ClearIosBackgroundOperationDetails()
		{
			lock (mPadlock)
			{
				mIosBackgroundOperationDetailsQueue.Clear();
			}
		}

		/// <summary>
		/// Returns null instead of throwing when nothing is queued, so a caller can loop until it
		/// gets null.
		/// </summary>
		public IosBackgroundOperationDetails GetIosBackgroundOperationDetails()
		{
			IosBackgroundOperationDetails iosBackgroundOperationDetails = null;

			lock (mPadlock)
			{
				if (mIosBackgroundOperationDetailsQueue.Count > 0)
				{
					iosBackgroundOperationDetails = mIosBackgroundOperationDetailsQueue.Dequeue();
				}
			}

			return iosBackgroundOperationDetails;
		}

		public void StartIosBackgroundOperation(Guid taskId, string taskDescription)
		{
			_AddIosBackgroundOperationDetails(new IosBackgroundOperationDetails(taskId, taskDescription, IosBackgroundOperationAction.Start));
		}

		public void StopIosBackgroundOperation(Guid taskId, string taskDescription)
		{
			_AddIosBackgroundOperationDetails(new IosBackgroundOperationDetails(taskId, taskDescription, IosBackgroundOperationAction.Stop));
		}

		private void _AddIosBackgroundOperationDetails(IosBackgroundOperationDetails iosBackgroundOperationDetails)
		{
			lock (mPadlock)
			{
				// On any other platform the request is dropped silently and no message is sent.
				if (DeviceInfo.Platform == DevicePlatform.iOS)
				{
					// The message carries no details, so receivers must fetch the entry through
					// GetIosBackgroundOperationDetails; it is sent while the lock is still held.
					mIosBackgroundOperationDetailsQueue.Enqueue(iosBackgroundOperationDetails);
					//send a message to let it know that there is something now in the queue.
					MessengerService.Send(new IosBackgroundOperationMessage());
				}
			}
		}

		#endregion
	}
}
