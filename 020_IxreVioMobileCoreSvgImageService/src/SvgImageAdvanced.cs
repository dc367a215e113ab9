/*
 * An Image subclass that holds what is needed to load an SVG from an embedded resource: a file
 * name, an assembly and a resource path. Setting ImageHeightWidth copies one value into both
 * HeightRequest and WidthRequest, keeping the image square. SvgAssembly and SvgPath are plain
 * properties, filled in by the extension methods.
 */
using System.Reflection;
using Xamarin.Forms;

namespace IxreVio.MobileCore.SvgImageService
{
    public class SvgImageAdvanced : Image
    {
        public static readonly BindableProperty ImageHeightWidthProperty = BindableProperty.Create(nameof(ImageHeightWidth), typeof(double), typeof(SvgImageAdvanced), propertyChanged: _OnImageHeightWidthPropertyChanged);
        public static readonly BindableProperty SvgFileNameProperty = BindableProperty.Create(nameof(SvgFileName), typeof(string), typeof(SvgImageAdvanced));

        /// <summary>
        /// Both requests receive the new value, so setting 48 asks for a 48 by 48 layout; the old
        /// value is ignored.
        /// </summary>
        static void _OnImageHeightWidthPropertyChanged(BindableObject bindable, object oldvalue, object newvalue) {
            if (bindable is SvgImageAdvanced svgImage && newvalue != null) {
                svgImage.HeightRequest = (double) newvalue;
                svgImage.WidthRequest = (double)newvalue;
            }
        }

        public static string CoreSvgImagesNameSpace => "IxreVio.MobileCore.SvgImageService.SvgImages";

        public Assembly SvgAssembly { get; set; }
        public double ImageHeightWidth {
            get => (double)GetValue(ImageHeightWidthProperty);
            set => SetValue(ImageHeightWidthProperty, value);
        }
        public string SvgFileName {
            get => (string)GetValue(SvgFileNameProperty);
            set => SetValue(SvgFileNameProperty, value);
        }
        public string SvgPath { get; set; }
    }
}
