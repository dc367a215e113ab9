// Stands in for Android.App.Activity and the [Activity] attribute. Lifecycle calls come from the stand-in host
// (Android.App.Application). There is no layout inflater: a view is made, of the type asked for, the first time
// FindViewById looks its id up.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
	public class Activity : Context
	{
		readonly Dictionary<int, View> mViews = new Dictionary<int, View>();

		public Intent Intent { get; set; }

		public bool IsFinishing { get; private set; }

		public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

		// Stand-in: the layout set last.
		public int ContentLayoutId { get; private set; }

		// Stand-in: the views found so far, in the order they were found, for a host to show.
		public IEnumerable<View> Views => mViews.Values;

		public void SetContentView(int layoutResID)
		{
			ContentLayoutId = layoutResID;
			mViews.Clear();
		}

		public T FindViewById<T>(int id) where T : View
		{
			if (!mViews.TryGetValue(id, out View view))
			{
				mViews[id] = view = (View)Activator.CreateInstance(typeof(T), this);
				view.Id = id;
			}
			return view as T;
		}

		public void Finish()
		{
			IsFinishing = true;
			Application.Close(this);
		}

		public virtual void OnBackPressed()
		{
			Finish();
		}

		protected internal virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		protected internal virtual void OnStart()
		{
		}

		protected internal virtual void OnResume()
		{
		}

		protected internal virtual void OnPause()
		{
		}

		protected internal virtual void OnStop()
		{
		}

		protected internal virtual void OnDestroy()
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
	}
}
