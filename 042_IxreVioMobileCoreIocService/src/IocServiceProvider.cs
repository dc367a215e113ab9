using IxreVio.MobileCore.IocService.Contracts;

namespace IxreVio.MobileCore.IocService
{
	public static class IocServiceProvider
	{
		/// <summary>
		/// Holds null until SetCurrent is called, so Current returns null before that.
		/// </summary>
		private static IIocService mIocService;

    /// <summary>
    /// A ambient shared instance of IocService
    /// </summary>
		public static IIocService Current => mIocService;


    /// <summary>
    /// Replace current instance with some other implementation
    /// </summary>
		public static void SetCurrent(IIocService iocService)
		{
			mIocService = iocService;
		}
	}
}
