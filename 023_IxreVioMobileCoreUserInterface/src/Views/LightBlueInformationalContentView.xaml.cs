/*
 * Wraps an informational label defined in XAML in a content view and exposes a bindable integer
 * TextSize. Each change to TextSize picks one of the shared AppStyles text styles and assigns it
 * to InfoLabel, which InitializeComponent must have created first.
 */
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
	public partial class LightBlueInformationalContentView : ContentView
	{
		public static readonly BindableProperty TextSizeProperty = BindableProperty.Create(nameof(TextSize), typeof(int), typeof(LightBlueInformationalContentView), 0, propertyChanged: _OnTextSizePropertyChanged);

		public LightBlueInformationalContentView ()
		{
			InitializeComponent ();
		}

		public int TextSize
		{
			get { return (int) GetValue(TextSizeProperty); }
			set { SetValue(TextSizeProperty, value); }
		}

		private static void _OnTextSizePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var infoView = bindable as LightBlueInformationalContentView;

			// Sizes 12 to 18 map to the style of the same size. For example, 20 falls through to
			// the default branch and gets the size-13 style.
			switch ((int)newValue)
			{
				case 12:
					infoView.InfoLabel.Style = AppStyles.Size12TextStyle;
					break;
				case 13:
					infoView.InfoLabel.Style = AppStyles.Size13TextStyle;
					break;
				case 14:
					infoView.InfoLabel.Style = AppStyles.Size14TextStyle;
					break;
				case 15:
					infoView.InfoLabel.Style = AppStyles.Size15TextStyle;
					break;
				case 16:
					infoView.InfoLabel.Style = AppStyles.Size16TextStyle;
					break;
				case 17:
					infoView.InfoLabel.Style = AppStyles.Size17TextStyle;
					break;
				case 18:
					infoView.InfoLabel.Style = AppStyles.Size18TextStyle;
					break;
				// 0 is the property's default value and leaves InfoLabel's current style in place,
				// so changing from 15 back to 0 keeps the size-15 style.
				case 0:
					break;
				default:
					//defualt to size 13
					infoView.InfoLabel.Style = AppStyles.Size13TextStyle;
					break;
			}
		}
	}
}
