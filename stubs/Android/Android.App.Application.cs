// Stands in for Android.App.Application and the part of Android that runs an app's activities and services.
// A host (the device stand-in) starts the app with Application.Context.StartActivity(launcherActivityType): the
// activity is created, then OnCreate, OnStart and OnResume run, as on a phone; Activities lists the back stack.
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Content;

namespace Android.App
{
	public class Application : Context
	{
		static readonly List<Activity> sActivities = new List<Activity>();
		static readonly Queue<Intent> sPending = new Queue<Intent>();
		static readonly Dictionary<Type, Service> sServices = new Dictionary<Type, Service>();
		static bool sLaunching;
		static int sStartId;

		public static Context Context { get; set; } = new Application();

		// Stand-in: the back stack, oldest first; the last one is on screen.
		public static IReadOnlyList<Activity> Activities => sActivities;

		public static Activity CurrentActivity => sActivities.Count == 0 ? null : sActivities[sActivities.Count - 1];

		internal static void Launch(Intent intent)
		{
			// Android starts the next activity once the running callback returns, so one started from an
			// OnCreate waits until that activity is resumed.
			sPending.Enqueue(intent);
			if (sLaunching)
				return;
			sLaunching = true;
			try
			{
				while (sPending.Count > 0)
				{
					Intent next = sPending.Dequeue();
					Activity previous = CurrentActivity;
					var activity = (Activity)Activator.CreateInstance(next.ComponentType);
					activity.Intent = next;
					previous?.OnPause();
					sActivities.Add(activity);
					activity.OnCreate(null);
					if (!activity.IsFinishing)
					{
						activity.OnStart();
						activity.OnResume();
					}
					if (previous == null || activity.IsFinishing)
						continue;
					if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
						previous.Finish();
					else
						previous.OnStop();
				}
			}
			finally
			{
				sLaunching = false;
			}
		}

		internal static void Close(Activity activity)
		{
			int index = sActivities.IndexOf(activity);
			if (index < 0)
				return;
			bool onTop = index == sActivities.Count - 1;
			if (onTop)
				activity.OnPause();
			sActivities.RemoveAt(index);
			if (onTop && CurrentActivity != null)
			{
				CurrentActivity.OnStart();
				CurrentActivity.OnResume();
			}
			activity.OnStop();
			activity.OnDestroy();
		}

		internal static void RunService(Intent intent)
		{
			if (!sServices.TryGetValue(intent.ComponentType, out Service service))
			{
				sServices[intent.ComponentType] = service = (Service)Activator.CreateInstance(intent.ComponentType);
				service.OnCreate();
			}
			service.OnStartCommand(intent, 0, ++sStartId);
		}

		internal static bool EndService(Intent intent)
		{
			if (!sServices.Remove(intent.ComponentType, out Service service))
				return false;
			service.OnDestroy();
			return true;
		}
	}
}
