// Stands in for Android's main thread (its looper): one thread that runs posted work in order. It is the
// synchronization context of the code it runs, so the app's awaits come back to it, as on a phone. A host asks
// IsQuiet to know when the app has nothing left to do.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Phone
{
	public class MainThread : SynchronizationContext
	{
		readonly Queue<Action> mQueue = new Queue<Action>();
		readonly Thread mThread;
		bool mRunning;
		DateTime mLastWork = DateTime.UtcNow;

		public MainThread()
		{
			mThread = new Thread(_Loop) { IsBackground = true, Name = "main" };
			mThread.Start();
		}

		public bool IsCurrent => Thread.CurrentThread == mThread;

		// What the app let escape on the main thread (on a phone, the app would close).
		public event Action<Exception> Crashed;

		// Run after a piece of work that leaves nothing queued (the platform's next frame).
		public Action Idle;

		public void Enqueue(Action action)
		{
			lock (mQueue)
			{
				mQueue.Enqueue(action);
				Monitor.Pulse(mQueue);
			}
		}

		public T Invoke<T>(Func<T> func)
		{
			if (IsCurrent)
				return func();
			var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
			Enqueue(() =>
			{
				try { done.SetResult(func()); }
				catch (Exception e) { done.SetException(e); }
			});
			return done.Task.GetAwaiter().GetResult();
		}

		// Nothing queued or running, and nothing ran for the given time.
		public bool IsQuiet(TimeSpan quiet)
		{
			lock (mQueue)
				return mQueue.Count == 0 && !mRunning && DateTime.UtcNow - mLastWork >= quiet;
		}

		public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));

		public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return 0; });

		public override SynchronizationContext CreateCopy() => this;

		void _Loop()
		{
			SetSynchronizationContext(this);
			while (true)
			{
				Action next;
				lock (mQueue)
				{
					while (mQueue.Count == 0)
						Monitor.Wait(mQueue);
					next = mQueue.Dequeue();
					mRunning = true;
				}
				try
				{
					next();
				}
				catch (Exception e)
				{
					Crashed?.Invoke(e);
				}
				bool dry;
				lock (mQueue)
					dry = mQueue.Count == 0;
				try
				{
					if (dry)
						Idle?.Invoke();
				}
				catch (Exception e)
				{
					Crashed?.Invoke(e);
				}
				lock (mQueue)
				{
					mRunning = false;
					mLastWork = DateTime.UtcNow;
				}
			}
		}
	}
}
