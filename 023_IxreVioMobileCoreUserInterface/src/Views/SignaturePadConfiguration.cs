using IxreVio.MobileCore.Models.SignaturePad;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    /// <summary>
    /// Texts, colours and image format of the full-screen signature pad that ISignatureService
    /// opens. Default holds the app's usual look: black strokes on white.
    /// </summary>
    public class SignaturePadConfiguration
    {
        public static SignaturePadConfiguration Default => new SignaturePadConfiguration();

        public string CancelText { get; set; } = "CANCEL";

        public string CaptionText { get; set; } = "Sign Here";

        public Color CaptionTextColor { get; set; } = Color.Black;

        public string ClearText { get; set; } = "CLEAR";

        public Color ClearTextColor { get; set; } = Color.Black;

        public ImageFormatType ImageType { get; set; } = ImageFormatType.Png;

        public Color MainBackgroundColor { get; set; } = Color.White;

        public string PromptText { get; set; } = "X";

        public Color PromptTextColor { get; set; } = Color.Black;

        public string SaveText { get; set; } = "SAVE";

        public Color SignatureBackgroundColor { get; set; } = Color.White;

        public Color SignatureLineColor { get; set; } = Color.Black;

        public Color StrokeColor { get; set; } = Color.Black;

        public float StrokeWidth { get; set; } = 3;
    }
}
