/*
 * Keeps the search bar's field expanded and removes the platform's magnifying glass icon from its
 * layout.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using IxreVio.MobileCore.UserInterface.Droid.Renderers;
using IxreVio.MobileCore.UserInterface.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(TimsSearchBar), typeof(TimsSearchBarRenderer))]
namespace IxreVio.MobileCore.UserInterface.Droid.Renderers
{
	/// <summary>
	/// Tims search bar renderer.
	/// Used to remove magnifying glass from search bar.
	/// </summary>
	public class TimsSearchBarRenderer : SearchBarRenderer
	{
		public TimsSearchBarRenderer(Context context) : base(context) {}
		protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> eventArgs)
		{
			base.OnElementChanged(eventArgs);
			if (Control != null)
			{
				Control.Iconified = true;
				// Turning off iconified-by-default keeps the text field open instead of collapsing
				// it to an icon.
				Control.SetIconifiedByDefault(false);
				// The icon is found by the platform's own search_mag_icon id. Zero size plus Gone
				// make it take no space.
				int searchPlateId = Context.Resources.GetIdentifier("android:id/search_mag_icon", null, null);
				Android.Views.View searchPlate = Control.FindViewById(searchPlateId);
				searchPlate.LayoutParameters = new LinearLayout.LayoutParams(0,0);
				searchPlate.Visibility = ViewStates.Gone;
			}
		}
	}
}
