using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    /// <summary>
    /// Path is a bindable property that defaults to an empty string rather than null.
    /// </summary>
    public class ThumbnailImage: Image
    {
        /// <summary>
        /// Contains our bindable path property string
        /// </summary>
        public static readonly BindableProperty PathProperty =
            BindableProperty.Create(
                nameof(Path),
                typeof(string),
                typeof(ThumbnailImage),
                string.Empty);


        /// <summary>
        /// Path to the status image
        /// </summary>
        public string Path
        {
            // Returns an empty string until a value is set.
            get => (string)GetValue(PathProperty);
            set => SetValue(PathProperty, value);
        }

        public ThumbnailImage()
        {}
    }
}
