using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Managers;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Xunit;
using CoreCylinderRules = IxreVio.MobileCore.Core.Validation.Cylinder.CylinderValidationEngine;
using TimsCylinderRules = IxreVio.Tims.ViewModels.CylinderValidationEngine;

namespace IxreVio.Tests.Jobs
{
	/// <summary>Jobs 10 to 14 (cylinder inquiry and update, attach tags, verify/change tags, fill, transfer) from the start.</summary>
	public class CylinderJobsTests : IClassFixture<ServerFixture>
	{
		private const string Cylinders = DeviceRun.LogIn + "\ntap 4\n";
		private readonly ServerFixture mServer;

		public CylinderJobsTests(ServerFixture server) { mServer = server; }

		[Fact]
		public void Inquiry_ShowsTheCylinderAndTheUpdateVerifyChangeSaved_ATooLongTagGetsThePagesMessage()
		{
			var run = DeviceRun.Run(mServer.Url, Cylinders + "tap 18\ntype 3 100001\ntype 18 3AL2216\ntap 26\nwait\ntap 1\ntap 9\ntype 3 100001\nwait\nback\ntype 3 1234567890123456789012345\nwait");
			Assert.Contains("Tag ID: 100001", run);
			Assert.Contains("[18] entry: 3AL2216", run);
			Assert.Contains("0: CURRENT | FULL - FULL | (0 days) | 100001", run);
			Assert.Contains("MFG Serial #: MS5001 | MFG Code: CHK | Item: AIR OX300  01 | User: JSMITH (JS) | Source: TIMS Plant - Verify/Change", run);
			Assert.Contains("-- dialog: Tag ID: Tag ID must be less than 24 characters long", DeviceRun.Last(run));
		}

		[Fact]
		public void AttachTags_ATagOnFileIsQuestioned_ANewTagIsAttachedToTheUntaggedCylinder()
		{
			var run = DeviceRun.Run(mServer.Url, Cylinders + "tap 2\ntype 3 100004\nwait\nanswer 2\ntype 3 300006\ntype 3 MS5006\nwait\nanswer 1\ntap 22\nwait\ntap 1\ntap 12\ntype 3 300006\nwait");
			Assert.Contains("-- dialog: Tag ID: Tag ID already on file with work flow state VENDOR.  Attach a new tag to this cylinder?", run);
			Assert.Contains("MFG serial number exists with work flow state NEW.  Select Yes to use item AIR OX300", run);
			Assert.Contains("0: CURRENT | NEW - NEW | (0 days) | 300006 | ", DeviceRun.Last(run));
			Assert.Contains("MFG Serial #: MS5006 | MFG Code: CHK | Item: AIR OX300  01 | User: JSMITH (JS) | Source: TIMS Plant - Attach Tags", DeviceRun.Last(run));
		}

		[Fact]
		public void VerifyChange_ATagOnAnotherCylinderIsRefused_ANewTagReplacesTheOld()
		{
			var run = DeviceRun.Run(mServer.Url, Cylinders + "tap 18\ntype 3 100005\ntype 3 100001\ntap 26\nwait\nanswer 1\ntype 3 200005\ntap 26\nwait\ntype 3 200005\nwait");
			Assert.Contains("-- dialog: Cylinder Save Error: Tag ID already on file", run);
			var found = DeviceRun.Last(run);
			Assert.Contains("== VerifyChangeCylindersPage ==", found);
			Assert.Contains("Tag ID: 200005", found);
			Assert.Contains("[4]  entry: MS5005", found);
		}

		[Fact]
		public void Fill_ACameraScanFillsTheEmptyCylinderOfTheItem_AnotherItemIsRefused()
		{
			// The camera scanner reads codes only with a picker key in the device's settings (none is built in).
			var data = Path.Combine(Path.GetTempPath(), "ixrevio-device-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(data, "Documents"));
			File.WriteAllText(Path.Combine(data, "Documents", "settings.json"),
				$"{{\"MobileEndpoint\":\"{mServer.Url}\",\"AuthenticationEndpoint\":\"{mServer.Url}/auth\",\"RegistrationApiEndpoint\":\"{mServer.Url}\",\"OrganizationRegistrationCode\":\"ORG1\"," +
				"\"RegisteredOrganizationName\":\"Test Gas Co\",\"TimsMobileServiceVersion\":\"1\",\"ApplicationUniqueIdentifier\":\"dev-0001\",\"DeviceNickname\":\"Truck7\",\"ScanditKey\":\"TEST-KEY\"}");

			var run = DeviceRun.Run(mServer.Url, Cylinders + "tap 6\ntype 3 AIR AR300\nwait\ntap 12\nwait\ntap 5\nscan 100002\nwait\ntap 5\nscan 100001\nwait", dataFolder: data);
			var scanned = DeviceRun.Last(run);
			Assert.Contains("Filled: 1", scanned);
			Assert.Contains("0: 100001 | Different item", scanned);
			Assert.Contains("1: 100002 | Cylinder filled", scanned);
		}

		[Fact]
		public void Transfer_MovesTheCylinderToTheChosenLocation_OneAtACustomerIsRefused()
		{
			var run = DeviceRun.Run(mServer.Url, Cylinders + "tap 14\ntap 4\nitem 4 1\nwait\ntap 9\nwait\ntype 3 100001\nwait\ntype 3 100003\nwait\ntap 12\nanswer 1\nwait\ntap 1\ntap 10\ntype 3 100001\nwait");
			Assert.Contains("[3]  entry: 02 - North branch", run);
			Assert.Contains("0: 100003 | AIR OX300 | Cylinder status is customer site - transfer not allowed", run);
			Assert.Contains("1: 100001 | AIR OX300 | Cylinder transferred", run);
			Assert.Contains("0: CURRENT | FULL - FULL | (0 days) | 100001 | ", DeviceRun.Last(run));
			Assert.Contains("Item: AIR OX300  02 | User: JSMITH (JS) | Source: TIMS Plant - Transfer Cylinders", DeviceRun.Last(run));
		}
	}
}
