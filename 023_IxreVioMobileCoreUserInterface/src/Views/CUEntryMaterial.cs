using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    /// <summary>
    /// A CUEntry drawn in the Material style, whose placeholder floats above the text.
    /// </summary>
    public class CUEntryMaterial : CUEntry
    {
        public CUEntryMaterial()
        {
            Visual = VisualMarker.Material;
        }
    }
}
