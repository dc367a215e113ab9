// Stands in for Plugin.Vibrate (CrossVibrate, IVibrate): this device has no vibration motor, and the app
// only registers the service.
using Plugin.Vibrate.Abstractions;

namespace Plugin.Vibrate.Abstractions
{
	public interface IVibrate
	{
	}
}

namespace Plugin.Vibrate
{
	public static class CrossVibrate
	{
		public static IVibrate Current { get; } = new VibrateImplementation();
	}

	public class VibrateImplementation : IVibrate
	{
	}
}
