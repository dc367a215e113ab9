// Stands in for the phone a person holds: `dotnet run --project stubs/Device -- --data DIR [--app PATH]` starts the
// app (PATH names its Droid assembly; by default IxreVio.Tims.Droid beside this program) with DIR (default
// ./device-data) as the phone's home, prints the screen, then runs one command a line from standard input and
// prints the screen after each, until `quit` or the end of input.
using System;
using System.Globalization;

namespace Phone
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string data = "device-data", app = null;
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--data")
					data = args[++i];
				else if (args[i] == "--app")
					app = args[++i];
			}
			// The phone's language setting: English (United States), as the app's field staff use it, with a phone's two
			// decimals in plain numbers.
			var english = new CultureInfo("en-US");
			english.NumberFormat.NumberDecimalDigits = 2;
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentCulture = english;
			var device = new DeviceScreen();
			try
			{
				Console.WriteLine(device.Start(data, app));
			}
			catch (System.IO.FileNotFoundException e)
			{
				Console.Error.WriteLine("The app is not installed: " + e.Message + " (build it beside the device, or give --app PATH)");
				return 1;
			}
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (line.Trim().Length == 0)
					continue;
				if (line.Trim() == "quit")
					break;
				Console.WriteLine("> " + line.Trim());
				Console.WriteLine(device.Execute(line));
			}
			return 0;
		}
	}
}
