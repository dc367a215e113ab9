using Xamarin.Forms;

[assembly: XmlnsDefinition("http://CU.MobileCore.SvgImage", "IxreVio.MobileCore.SvgImageService")]

namespace IxreVio.MobileCore.SvgImageService
{
    public static class AssemblyInfo
    {
        public static void Preserve() { }
    }
}
