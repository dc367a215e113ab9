// Stands in for Plugin.CurrentActivity (CrossCurrentActivity): the current activity is the one on top of the Android
// stand-in's back stack, as the plug-in's lifecycle callbacks would report it; before any is started, the one last
// given to Init or set.
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
	public interface ICurrentActivity
	{
		Activity Activity { get; set; }

		void Init(Activity activity, Bundle bundle);
	}

	public static class CrossCurrentActivity
	{
		public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();
	}

	public class CurrentActivityImplementation : ICurrentActivity
	{
		Activity mActivity;

		public Activity Activity
		{
			get => Application.CurrentActivity ?? mActivity;
			set => mActivity = value;
		}

		public void Init(Activity activity, Bundle bundle)
		{
			mActivity = activity;
		}
	}
}
