/*
 * Labels the native switch Yes when on and No when off, applied each time the renderer gets an
 * element.
 */
using Android.Content;
using IxreVio.MobileCore.UserInterface.Droid.Renderers;
using IxreVio.MobileCore.UserInterface.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(YesNoSwitch), typeof(YesNoSwitchRenderer))]
namespace IxreVio.MobileCore.UserInterface.Droid.Renderers
{
	public class YesNoSwitchRenderer : SwitchRenderer
	{
		public YesNoSwitchRenderer(Context context) : base(context) {}
		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Switch> eventArgs)
		{
			base.OnElementChanged(eventArgs);
			Control.TextOn = "Yes";
			Control.TextOff = "No";
		}
	}
}
