/*
 * Drives the device runner from the registration page and from the login page, one scripted run
 * per test, and checks the screens each run prints against the server from the class fixture.
 */
using Xunit;

namespace IxreVio.Tests.Jobs
{
	/// <summary>Jobs 1 and 2 from the start, as DESIGN.md's device stand-in runs them.</summary>
	public class StartTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture mServer;

		public StartTests(ServerFixture server) { mServer = server; }

		[Fact]
		public void Registration_EmptyCodeGetsThePagesMessage_ACodeGetsTheLicenceRefusal()
		{
			// registered: false starts the run at registration; the first tap 4 submits empty
			// fields, answer 1 dismisses that message, and the second submit carries all three
			// fields.
			var run = DeviceRun.Run(mServer.Url, "tap 4\nanswer 1\ntype 1 ABC123\ntype 2 Truck7\ntype 3 5551234567\ntap 4\nwait", registered: false);
			Assert.StartsWith("== RegistrationPage ==", run);
			Assert.Contains("Required Fields: The registration code, device nickname, and phone number are required fields.", run);
			Assert.Contains("Registration Failed: Invalid registration code. Please try again.", DeviceRun.Last(run));
		}

		[Fact]
		public void LogIn_AWrongPasswordIsRefused_TheRightOneReachesTheHomeMenu()
		{
			// After the refusal only field 2 is retyped, because the username and initials stay
			// filled in.
			var run = DeviceRun.Run(mServer.Url, "type 1 jsmith\ntype 2 wrong\ntype 4 JS\ntap 5\nwait\nanswer 1\ntype 2 Welcome1\ntap 5\nwait");
			Assert.StartsWith("== LoginPage ==", run);
			Assert.Contains("Login Failed: Invalid username or password.", run);
			var menu = DeviceRun.Last(run);
			Assert.Contains("== MenuPage ==", menu);
			Assert.Contains("tap: Accounts", menu);
			Assert.Contains("tap: Tasks", menu);
		}
	}
}
