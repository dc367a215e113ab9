/*
 * Hides both scrollbars of a ScrollViewHiddenScrollbar by switching them off on every property
 * change of its element, so they are hidden again after each update rather than set once.
 */
using Android.Content;
using IxreVio.MobileCore.UserInterface.Droid.Renderers;
using IxreVio.MobileCore.UserInterface.Views;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ScrollViewHiddenScrollbar), typeof(ScrollViewHiddenScrollbarRenderer))]
namespace IxreVio.MobileCore.UserInterface.Droid.Renderers
{
	public class ScrollViewHiddenScrollbarRenderer : ScrollViewRenderer
	{
		#region Constructors
		public ScrollViewHiddenScrollbarRenderer(Context context) : base(context) {}
		#endregion

		#region Overrides
		protected override void OnElementChanged(VisualElementChangedEventArgs visualElementChangedEventArgs)
		{
			base.OnElementChanged(visualElementChangedEventArgs);

			// The handler is attached only when the renderer first gets a non-null element, not
			// when one element replaces another.
			if (visualElementChangedEventArgs.OldElement != null || Element == null)
			{
				return;
			}

			visualElementChangedEventArgs.NewElement.PropertyChanged += OnElementPropertyChanged;
		}
		#endregion

		#region Methods

		protected void OnElementPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			HorizontalScrollBarEnabled = false;
			VerticalScrollBarEnabled = false;
		}

		#endregion
	}
}
