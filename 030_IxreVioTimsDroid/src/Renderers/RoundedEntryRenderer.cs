/*
 * Replaces an Entry's native background with a rounded rectangle built from the RoundedEntry's
 * background colour, border width, border colour and corner radius. It also pads the text 12 dp on
 * the left and right.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using IxreVio.Tims.Views;
using System;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using EntryRendererDroid = Xamarin.Forms.Platform.Android.EntryRenderer;

[assembly: ExportRenderer(typeof(RoundedEntry), typeof(IxreVio.Tims.Droid.Renderers.RoundedEntryRenderer))]

namespace IxreVio.Tims.Droid.Renderers
{
    [SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "Platform code.")]
    public class RoundedEntryRenderer : EntryRendererDroid
    {
        public RoundedEntryRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Converts density-independent pixels to physical pixels using the device's display
        /// metrics. For example, 12 dp at a density of 2.0 gives 24 pixels.
        /// </summary>
        public static float DpToPixels(Context context, float valueInDp)
        {
            DisplayMetrics metrics = context.Resources.DisplayMetrics;
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, valueInDp, metrics);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                // Element is cast directly, so this renderer expects a RoundedEntry, the type
                // ExportRenderer registers it for.
                var element = (RoundedEntry)Element;

                GradientDrawable gradientBackground = new GradientDrawable();
                gradientBackground.SetShape(ShapeType.Rectangle);
                gradientBackground.SetColor(element.BackgroundColor.ToAndroid());
                // BorderWidth is passed to SetStroke unconverted, while CornerRadius goes through
                // the dp conversion.
                gradientBackground.SetStroke(element.BorderWidth, element.BorderColor.ToAndroid());
                gradientBackground.SetCornerRadius(DpToPixels(Context, Convert.ToSingle(element.CornerRadius)));
                Control!.SetBackground(gradientBackground);

                // Only the left and right padding change; top and bottom keep the control's
                // current values.
                Control.SetPadding((int)DpToPixels(Context, Convert.ToSingle(12)), Control.PaddingTop,
                                   (int)DpToPixels(Context, Convert.ToSingle(12)), Control.PaddingBottom);
            }
        }
    }
}
