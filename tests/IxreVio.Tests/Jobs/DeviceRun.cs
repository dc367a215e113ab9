using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace IxreVio.Tests.Jobs
{
	/// <summary>
	/// Runs the app from its start in the device stand-in (stubs/Device, built with these tests) as its own process:
	/// command lines in, screen text out. Each run gets a fresh data folder, registered against the given server
	/// unless <c>registered</c> is false.
	/// </summary>
	public static class DeviceRun
	{
		public const string LogIn = "type 1 jsmith\ntype 2 Welcome1\ntype 4 JS\ntap 5\nwait";

		public static string Run(string serverUrl, string commands, bool registered = true, string dataFolder = null)
		{
			dataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "ixrevio-device-" + Guid.NewGuid().ToString("N"));
			var documents = Path.Combine(dataFolder, "Documents");
			Directory.CreateDirectory(documents);
			var settings = Path.Combine(documents, "settings.json");
			if (!File.Exists(settings))
			{
				File.WriteAllText(settings, registered
					? $"{{\"RegistrationApiEndpoint\":\"{serverUrl}\",\"MobileEndpoint\":\"{serverUrl}\",\"AuthenticationEndpoint\":\"{serverUrl}/auth\"," +
					  "\"OrganizationRegistrationCode\":\"ORG1\",\"RegisteredOrganizationName\":\"Test Gas Co\",\"TimsMobileServiceVersion\":\"1\"," +
					  "\"ApplicationUniqueIdentifier\":\"dev-0001\",\"DeviceNickname\":\"Truck7\",\"MaskedRegistrationCode\":\"****G1\"}"
					: $"{{\"RegistrationApiEndpoint\":\"{serverUrl}\"}}");
			}

			var output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
			var root = output;
			while (!File.Exists(Path.Combine(root.FullName, "IxreVio.sln"))) root = root.Parent;
			var dll = Path.Combine(root.FullName, "stubs", "Device", "bin", output.Parent.Name, output.Name, "Device.dll");
			var start = new ProcessStartInfo("dotnet") { WorkingDirectory = Path.GetDirectoryName(dll), RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
			foreach (var argument in new[] { dll, "--data", dataFolder }) start.ArgumentList.Add(argument);
			using (var device = Process.Start(start))
			{
				var error = device.StandardError.ReadToEndAsync();
				device.StandardInput.Write(commands.Trim() + "\nquit\n");
				device.StandardInput.Close();
				var screen = device.StandardOutput.ReadToEndAsync();
				if (!device.WaitForExit(300000)) device.Kill(true);
				return screen.Result + error.Result;
			}
		}

		/// <summary>The screen printed after the last command of the run.</summary>
		public static string Last(string run) => run.Substring(run.LastIndexOf("\n> ", StringComparison.Ordinal) + 1);
	}
}
