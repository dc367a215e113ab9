/*
 * Exercises ICylinderManager, resolved through the signed-in base class, against the running
 * server: tag searches and locks, each plant operation on one cylinder, and tag attachment.
 * _OnFile re-reads a cylinder by tag after each change, so the assertions check what the server
 * stored and not the object passed in. Some steps attach or retag cylinders on the server, so they
 * can pass only once per server.
 */
using System;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using Xunit;

namespace IxreVio.Tests.Managers
{
	/// <summary>Cylinder inquiry, tags and the plant operations (jobs 10 to 18) through CylinderManager and the server stand-in.</summary>
	public class CylinderManagerTests : SignedInTests
	{
		/// <summary>
		/// Location ids that the transfer, transition and requalify calls take; the assertions show
		/// which location code each one yields on file.
		/// </summary>
		private static readonly Guid mMainPlant = new Guid("40000000-0000-0000-0000-000000000001"), mNorthBranch = new Guid("40000000-0000-0000-0000-000000000002");

		public CylinderManagerTests(ServerFixture server) : base(server) { }

		private ICylinderManager Cylinders => Get<ICylinderManager>();

		/// <summary>
		/// Fails the test with the manager's own message when the search does not succeed, so
		/// callers get a found cylinder.
		/// </summary>
		private async Task<Cylinder> _OnFile(string tag)
		{
			var found = await Cylinders.SearchCylindersByTagId(tag);
			Assert.True(found.Success, found.Message);
			return found.Value;
		}

		[Fact]
		public async Task ATagSearchLocksTheCylinderAgainstOtherUsers_AndAnUnknownTagIsNotOnFileButFreeToAttach()
		{
			var locked = await Cylinders.SearchCylindersByTagId("100001", lockCylinder: true);
			Assert.True(locked.Success, locked.Message);
			Assert.NotNull(locked.Value.LockId);
			Assert.Equal("FULL", locked.Value.WorkflowState.Description); // as the downloaded configuration spells it

			// The plain search reports an unknown tag as a failure, while
			// TrySearchForCylinderUsingTagId succeeds with no value and NotOnFile: the tag is
			// unused and may be attached.
			var unknown = await Cylinders.SearchCylindersByTagId("777777");
			Assert.Equal((false, ValidationFailureType.NotOnFile, "Cylinder not on file"), (unknown.Success, unknown.ValidationFailureType, unknown.Message));
			var free = await Cylinders.TrySearchForCylinderUsingTagId("777777");
			Assert.Equal((true, ValidationFailureType.NotOnFile), (free.Success, free.ValidationFailureType));
			Assert.Null(free.Value);
			var bySerial = await Cylinders.SearchCylindersByManufacturer("CHK", "MS9999");
			Assert.Equal((false, ValidationFailureType.NotOnFile, "MFG serial number not on file"), (bySerial.Success, bySerial.ValidationFailureType, bySerial.Message));

			// Another user now asks for the lock that the first search took, and is refused.
			await App.SignIn(Server.Url, "mlee", "Welcome2");
			var held = await Cylinders.SearchCylindersByTagId("100001", lockCylinder: true);
			Assert.Equal((false, ValidationFailureType.CouldNotObtainLock), (held.Success, held.ValidationFailureType));

			// The default user, who took the lock, releases it with a ResourceLock built from the
			// locked cylinder; after that, the other user's locking search succeeds.
			await App.SignIn(Server.Url);
			Assert.True((await Get<IReferenceDataManager>().UnlockResource(ResourceLock.ToCylinderUnlock(locked.Value))).Success);
			await App.SignIn(Server.Url, "mlee", "Welcome2");
			Assert.True((await Cylinders.SearchCylindersByTagId("100001", lockCylinder: true)).Success);
		}

		[Fact]
		public async Task FillTransferTransitionRequalifyShipAndReceiveEachChangeTheCylinderOnFile()
		{
			var configuration = StaticConfiguration.Cylinder;
			var cylinder = await _OnFile("100002");

			// Fill takes the new state from the cylinder object, so that state is set first. Fill
			// returns the cylinder id, and the re-read shows FULL, the fill source and the
			// signed-in user's initials.
			cylinder.WorkflowState = configuration.DefaultRfFillState;
			var filled = await Cylinders.Fill(cylinder, 1);
			Assert.Equal(cylinder.CylinderId, filled.Value);
			cylinder = await _OnFile("100002");
			Assert.Equal(("FULL", CylinderSourceType.TimsPlantFillCylinder, "JS"), (cylinder.WorkflowState.State, cylinder.ChangeSource, cylinder.UserInitials));
			Assert.NotNull(cylinder.FillDate);

			// A null truck leaves the cylinder at the location itself (02); truck 5 with the main
			// plant places it on T05.
			Assert.True((await Cylinders.Transfer(mNorthBranch, null, cylinder.CylinderId, cylinder.WorkflowState)).Success);
			Assert.Equal("02", (await _OnFile("100002")).Location);
			Assert.True((await Cylinders.Transfer(mMainPlant, 5, cylinder.CylinderId, cylinder.WorkflowState)).Success);
			Assert.Equal("T05", (await _OnFile("100002")).Location);

			// Transition sets the state and moves the cylinder to the given location, 01, in one
			// call.
			Assert.True((await Cylinders.Transition(cylinder.CylinderId, mMainPlant, new CylinderWorkflowState { State = "TEST" })).Success);
			Assert.Equal(("TEST", "01"), ((await _OnFile("100002")).WorkflowState.State, (await _OnFile("100002")).Location));

			var retest = new DateTime(2031, 5, 1);
			Assert.True((await Cylinders.Requalify(mMainPlant, retest, cylinder.CylinderId, configuration.DefaultRequalifyState)).Success);
			cylinder = await _OnFile("100002");
			Assert.Equal((retest, "EMPTY", CylinderSourceType.TimsPlantRequalifyCylinders), (cylinder.RetestDate, cylinder.WorkflowState.State, cylinder.ChangeSource));

			// Like Fill, ShipToVendor and ReceiveFromVendor read the state from the cylinder, so
			// the configuration's default is assigned before each call.
			cylinder.WorkflowState = configuration.DefaultShipToVendorState;
			Assert.True((await Cylinders.ShipToVendor(cylinder, DateTime.Today)).Success);
			cylinder = await _OnFile("100002");
			Assert.Equal(("VENDOR", DateTime.Today), (cylinder.WorkflowState.State, cylinder.LastSentToVendorDate));

			cylinder.WorkflowState = configuration.DefaultRecieveFromVendorState;
			Assert.True((await Cylinders.ReceiveFromVendor(cylinder)).Success);
			cylinder = await _OnFile("100002");
			Assert.Equal(("EMPTY", CylinderSourceType.TimsPlantReceiveFromVendor), (cylinder.WorkflowState.State, cylinder.ChangeSource));

			var unknown = await Cylinders.Transition(Guid.NewGuid(), mMainPlant, configuration.DefaultRfFillState);
			Assert.False(unknown.Success);
		}

		[Fact]
		public async Task AVendorToShipToOrReceiveFromIsFoundByNameOrNumber()
		{
			var payables = Get<IPayablesManager>();
			// SearchText matches part of a vendor name, here the lower-case word testing.
			// VendorNumber looks up one number, and an unknown number gives an empty list.
			Assert.Equal("V100", Assert.Single((await payables.SearchVendors(new Vendor { SearchText = "testing" })).Value).VendorNumber);
			Assert.Equal("Delta Valve Repair", Assert.Single((await payables.SearchVendors(new Vendor { VendorNumber = "V300" })).Value).VendorName);
			Assert.Empty((await payables.SearchVendors(new Vendor { VendorNumber = "V999" })).Value);
		}

		[Fact]
		public async Task ATagAlreadyOnFileCannotBeAttachedOrGivenToAnotherCylinder()
		{
			// The first attach stores the tag with its item; a second attach of the same tag fails
			// with AlreadyOnFile.
			var attached = await Cylinders.AttachTag(new Cylinder { Barcode = "100888", Supplier = "AIR", Part = "AR300", WorkflowState = StaticConfiguration.Cylinder.DefaultRfFillState });
			Assert.True(attached.Success, attached.Message);
			Assert.Equal("AR300", (await _OnFile("100888")).Part);

			var twice = await Cylinders.AttachTag(new Cylinder { Barcode = "100888", Supplier = "AIR", Part = "AR300" });
			Assert.Equal((false, ValidationFailureType.AlreadyOnFile, "Tag ID already on file"), (twice.Success, twice.ValidationFailureType, twice.Message));

			// Retagging through NewTagId is refused for a tag already on file and accepted for a
			// free one. After that, the same CylinderId is found under the new tag.
			var other = await _OnFile("100005");
			other.NewTagId = "100888";
			var changed = await Cylinders.UpdateCylinder(other);
			Assert.Equal((false, ValidationFailureType.AlreadyOnFile), (changed.Success, changed.ValidationFailureType));
			other.NewTagId = "100889";
			Assert.True((await Cylinders.UpdateCylinder(other)).Success);
			Assert.Equal(other.CylinderId, (await _OnFile("100889")).CylinderId);
		}
	}
}
