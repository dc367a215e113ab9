// The ids aapt would generate (Resource.Designer.cs) for this part's resources under Resources/.
namespace IxreVio.MobileCore.ForegroundService.Droid
{
    public partial class Resource
    {
        public partial class Drawable
        {
            // aapt resource value: 0x7F080000
            public const int ForegroundServiceNotification = 2131230720;
        }
    }
}
