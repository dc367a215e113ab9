/*
 * Keeps actions, identified by name, from running twice at once and from running again within 500
 * milliseconds of being released. Two collections guarded by one padlock hold the state: the names
 * currently locked, and a map from each name to the time the post-release wait counts from. A
 * caller claims a name with CanActionExecute or LockAction, does its work, then releases it with
 * an unlock method; LockExecuteUnlockDelay runs that whole sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxreVio.MobileCore.Core
{
	public static class ActionLockCoordinator
	{
		private const int LOCK_DELAY_MILLISECONDS = 500;
		private static readonly object mPadlock = new object();
		private static List<string> mLockedActions = new List<string>();
		private static Dictionary<string, DateTime> mDelayedUnlockedActions = new Dictionary<string, DateTime>();

		public static bool CanActionExecute(string actionName, bool lockAction = true)
		{
			lock (mPadlock)
			{
				bool isDelayed = false;
				bool isInList = mLockedActions.Contains(actionName);
				if (!isInList && mDelayedUnlockedActions.TryGetValue(actionName, out DateTime delayedUnlockDateTime))
				{
					// Example: an action released at 10:00:00.000 is still blocked when checked at
					// .300. A check at .600 clears the entry and lets it run. The TimeSpan
					// overload stores a future time, so that block lasts the delay plus 500 ms.
					isDelayed = (DateTime.Now - delayedUnlockDateTime).TotalMilliseconds < LOCK_DELAY_MILLISECONDS;
					if (!isDelayed)
					{
						mDelayedUnlockedActions.Remove(actionName);
					}
				}
				bool canExecute = !isInList && !isDelayed;
				if (lockAction && canExecute)
				{
					mLockedActions.Add(actionName);
				}
				return canExecute;
			}
		}

		public static void LockAction(string actionName)
		{
			lock (mPadlock)
			{
				// The list accepts duplicates. Locking a name twice adds it twice, and each unlock
				// removes only one copy, so the name needs two unlocks before CanActionExecute
				// allows it.
				mLockedActions.Add(actionName);
				if (mDelayedUnlockedActions.ContainsKey(actionName))
				{
					mDelayedUnlockedActions.Remove(actionName);
				}
			}
		}

		public static void LockExecuteUnlockDelay(Action action, string actionName)
		{
			if (CanActionExecute(actionName, true))
			{
				// The delayed unlock runs even if action throws.
				try
				{
					action();
				}
				finally
				{
					UnlockActionWithDelay(actionName);
				}
			}
		}

		public static void UnlockAction(string actionName)
		{
			lock (mPadlock)
			{
				mLockedActions.Remove(actionName);
			}
		}

		public static void UnlockActionWithDelay(string actionName)
		{
			lock (mPadlock)
			{
				mLockedActions.Remove(actionName);
				mDelayedUnlockedActions.Remove(actionName);
				// The earlier Remove is needed because Dictionary.Add throws when the key already
				// exists.
				mDelayedUnlockedActions.Add(actionName, DateTime.Now);
			}
		}

		public static void UnlockActionWithDelay(string actionName, TimeSpan delay)
		{
			lock (mPadlock)
			{
				mLockedActions.Remove(actionName);
				mDelayedUnlockedActions.Remove(actionName);
				DateTime displayed = DateTime.Now.Add(delay);
				mDelayedUnlockedActions.Add(actionName, displayed);
			}
		}

		public static void UnlockAllActions()
		{
			lock (mPadlock)
			{
				mLockedActions = new List<string>();
				mDelayedUnlockedActions = new Dictionary<string, DateTime>();
			}
		}

		public static void UnlockAllActions(string startingUriName)
		{
			lock (mPadlock)
			{
				// Matching is by prefix, so every locked or delayed name beginning with
				// startingUriName is released at once.
				mLockedActions.RemoveAll(item => item.StartsWith(startingUriName));
				// strip out any matching delayed actions 
				mDelayedUnlockedActions = mDelayedUnlockedActions.Where(pair => !pair.Key.StartsWith(startingUriName)).ToDictionary(pair => pair.Key, pair => pair.Value);
			}

		}
	}
}
