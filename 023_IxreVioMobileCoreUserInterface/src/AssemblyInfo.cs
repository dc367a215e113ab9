using Xamarin.Forms;

[assembly: XmlnsDefinition("http://CU.MobileCore.UserInterface", "IxreVio.MobileCore.UserInterface.Common")]
[assembly: XmlnsDefinition("http://CU.MobileCore.UserInterface", "IxreVio.MobileCore.UserInterface.Pages")]
[assembly: XmlnsDefinition("http://CU.MobileCore.UserInterface", "IxreVio.MobileCore.UserInterface.Views")]

namespace IxreVio.MobileCore.UserInterface
{
    public static class AssemblyInfo
    {
        public static void Preserve()
        {
        }
    }
}
