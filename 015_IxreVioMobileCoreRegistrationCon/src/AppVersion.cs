/*
 * Holds an app version as integer major, minor and patch parts plus a textual build.
 */
namespace IxreVio.MobileCore.Registration.Contracts
{
    public class AppVersion
    {
        public string build { get; set; }

        public int major { get; set; }

        public int minor { get; set; }

        public int patch { get; set; }

    }
}
