/*
 * Android renderer that draws a SvgImageAdvanced element's SVG into an ImageView. When the element
 * is attached, or its SvgFileName changes, SetAssemblyAndPath is called if a file name is set;
 * that call must come before rendering, because the image stream is only read once SvgPath is
 * non-null. Changes to SvgFileName or Renderer parse the stream with NGraphics, rasterize it at a
 * scale taken from the requested size and screen density, and put the bitmap into the native view.
 * All other property changes go to the base renderer.
 */
using System.ComponentModel;
using IxreVio.MobileCore.SvgImageService;
using IxreVio.MobileCore.SvgImageService.Droid;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using System.IO;
using NGraphics.Android.Custom;
using NGraphics.Custom.Interfaces;
using NGraphics.Custom.Parsers;
using Android.Widget;

[assembly: ExportRenderer(typeof(SvgImageAdvanced), typeof(SvgImageAdvancedRenderer))]
namespace IxreVio.MobileCore.SvgImageService.Droid
{
    public class SvgImageAdvancedRenderer : ViewRenderer<SvgImageAdvanced, ImageView>
    {
        public SvgImageAdvancedRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Multiplies by the display density and rounds half up, e.g. 100 at density 1.5 gives
        /// 150.5, truncated to 150.
        /// </summary>
        private int _PixelToDp(int pixel)
        {
            var density = Resources.DisplayMetrics.Density;
            return (int)(pixel * density + 0.5);
        }

        /// <summary>
        /// Called when [element changed].
        /// </summary>
        /// <param name="args">The <see cref="ElementChangedEventArgs{T}"/> instance containing the event data.</param>
        protected override void OnElementChanged(ElementChangedEventArgs<SvgImageAdvanced> args)
        {
            // The base call and the path setup both run only when Element is non-null.
            if (Element != null)
            {
                base.OnElementChanged(args);
                SvgImageAdvanced newElement = args.NewElement;
                if (newElement != null && !string.IsNullOrEmpty(newElement.SvgFileName))
                {
                    newElement.SetAssemblyAndPath();
                }

            }
        }

        /// <summary>
        /// Handles the <see cref="E:ElementPropertyChanged" /> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "SvgFileName")
            {
                if (!string.IsNullOrEmpty(Element?.SvgFileName))
                {
                    Element.SetAssemblyAndPath();
                }
            }
            // Only these two properties trigger a render, and they never reach the base handler;
            // SvgFileName re-renders after its path is refreshed above.
            if ((args.PropertyName == "Renderer" || args.PropertyName == "SvgFileName") && Element != null)
            {
                // No path yet (no file name given) gives no stream.
                Stream stream = Element.SvgPath == null ? null : Element.GetSvgImageStream();
                if (stream != null)
                {
                    // Disposing the reader at the end of the block also closes the stream it
                    // wraps.
                    using (var reader = new StreamReader(stream))
                    {
                        var parser = new SvgReader(reader, new StylesParser(new ValuesParser()), new ValuesParser());
                        var graphic = parser.Graphic;

                        // A zero or negative size request falls back to 100 before density is
                        // applied.
                        int rendererW = _PixelToDp((int)Element.WidthRequest <= 0 ? 100 : (int)Element.WidthRequest);
                        int rendererH = _PixelToDp((int)Element.HeightRequest <= 0 ? 100 : (int)Element.HeightRequest);
                        // Scales by whichever requested side is larger, e.g. 200 by 300 against a
                        // 100 by 50 graphic gives 300 / 50 = 6.
                        double scaleF = rendererH < rendererW ? rendererW / graphic.Size.Width : rendererH / graphic.Size.Height;

                        IImageCanvas iImageCanvas = (new AndroidPlatform()).CreateImageCanvas(graphic.Size, scaleF, true);
                        //Svgを描画
                        graphic.Draw(iImageCanvas);

                        BitmapImage bitmap = (BitmapImage)iImageCanvas.GetImage();

                        // The first render creates the view with stretch-to-fit scaling, and later
                        // renders only swap its bitmap.
                        if (Control == null)
                        {
                            var imageView = new ImageView(Context);
                            //拡大方法の指定
                            imageView.SetScaleType(ImageView.ScaleType.FitXy);
                            imageView.SetImageBitmap(bitmap.Bitmap);
                            SetNativeControl(imageView);
                        }
                        else
                        {
                            Control.SetImageBitmap(bitmap.Bitmap);
                        }
                    }
                }
            }
            else
            {
                base.OnElementPropertyChanged(sender, args);
            }
        }
    }
}
