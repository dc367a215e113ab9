/*
 * Drives the verify/change cylinder edit page. Initialize loads a cylinder and resolves its truck
 * against the local truck list. Refresh routes whatever object a lookup page returns to the loader
 * for its type. SaveCommand copies the edited cylinder, sets its source, initials and ownership,
 * and sends it through the cylinder manager. Save is enabled only while no errors are recorded and
 * every validatable object is valid, so HandleError re-evaluates the command whenever the error
 * count moves. A successful save, or an acknowledged conflict error, ends in CancelCommand, which
 * returns the app to tag scanning and requests the cylinder unlock.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using Plugin.Messaging;
using Acr.UserDialogs;
using GalaSoft.MvvmLight.Command;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
	public class VerifyChangeCylindersPageViewModel : BaseCylinderPageViewModel
	{
		#region Instance Variables

		/// <summary>
		/// Both dependencies are resolved on first access through the protected properties near the
		/// end of the class.
		/// </summary>
		private readonly LazyDependency<ILocationManager> mLocationManager = new LazyDependency<ILocationManager>();
		private readonly LazyDependency<ITruckDataAccess> mTruckDataAccess = new LazyDependency<ITruckDataAccess>();

		private TimsRelayCommand mCancelCommand;
		private string mNewTagId;
		private TimsRelayCommand mSaveCommand;
		/// <summary>
		/// Holds the last loaded truck, which is handed to the truck list page when the truck
		/// field's search runs.
		/// </summary>
		private Truck mTruck;

		#endregion Instance Variables

		#region Properties

		public TimsRelayCommand CancelCommand =>
			mCancelCommand ?? (mCancelCommand = new TimsRelayCommand(() =>
			{
				// The lock is keyed by command name, so a repeated tap does nothing until the
				// delayed unlock releases it.
				if (ActionLockCoordinator.CanActionExecute(base.BuildActionUri(mCancelCommand.Name)))
				{
					ViewModelHelper.LocalSettings.LastTaggedCylinder = null;
					ViewModelHelper.LocalSettings.ApplicationModeType = ApplicationModeType.VerifyChangeTags;
					SendMessageOnUiThread(
						new ChangeModeMessage
						{
							Mode = ApplicationModeType.VerifyChangeTags,
							ResetDetailPage = true
						});
					ActionLockCoordinator.UnlockActionWithDelay(base.BuildActionUri(mCancelCommand.Name));

					// An unlock request is sent only when the cylinder holds a lock id. The
					// returned task is not awaited, so the mode change does not wait for it.
					if (CylinderViewModel.LockId != null)
					{
						ReferenceDataManager.UnlockResource(ResourceLock.ToCylinderUnlock(CylinderViewModel.Cylinder)).ConfigureAwait(false);
					}
				}
			}, "DefaultTimsRelayCommandName"));

		public string GenericInformation => "Tag ID: " + CylinderViewModel.Barcode;

		/// <summary>
		/// The NEW TAG ID entry: a tag typed here is saved as the cylinder's new tag.
		/// </summary>
		public string NewTagId
		{
			get => mNewTagId;
			set
			{
				Set(ref mNewTagId, value);
				// The bound property keeps the text as typed, while the cylinder view model
				// receives its NullTrim form.
				CylinderViewModel.NewTagId = value.NullTrim();
			}
		}

		public string Ownership => CylinderViewModel.Ownership;

		/// <summary>
		/// The body releases its lock after _Save completes, whether the update succeeded or
		/// failed.
		/// </summary>
		public override TimsRelayCommand SaveCommand =>
			mSaveCommand ?? (mSaveCommand = new TimsRelayCommand(async () =>
			{
				if (ActionLockCoordinator.CanActionExecute(base.BuildActionUri(mSaveCommand.Name)))
				{
					await _Save();
					ActionLockCoordinator.UnlockActionWithDelay(base.BuildActionUri(mSaveCommand.Name));
				}
			},
			() => Errors.Count == 0 && ValidatableObjects.All(obj => obj.IsValid), "Command"));

		public string TruckNumber => CylinderViewModel.TruckNumberString;

		#endregion Properties

		public void Initialize(Cylinder cylinder)
		{
			base.Initialize();

			ShowMenuIcon = true;

			PageTitle = "Verify/Change";

			LoadCylinder(cylinder);

			CylinderManager.LocationResult = null;
		}

		public sealed override void LoadCylinder(Cylinder cylinder)
		{
			base.LoadCylinder(cylinder);

			var trucks = TruckDataAccess.SelectAll();
			// In the verify/change detail mode a nonzero truck number must exist in the local truck list, else the
			// field is marked invalid; an empty truck list skips this check.
			if ((CylinderViewModel.Truck.TruckNumber != 0) && trucks.HasData() &&
				ViewModelHelper.LocalSettings.ApplicationModeType == ApplicationModeType.VerifyChangeDetailPage &&
				trucks.FirstOrDefault(truck => truck.TruckNumber == CylinderViewModel.Truck.TruckNumber) == null)
			{
				HandleError(CylinderFieldType.Truck, ErrorInfo.ToInvalidTruck());
			}
			else
			{
				// This branch is reached when the truck number is 0, the local list is empty, the
				// mode differs, or the truck exists. It uses the matching local truck, or a new
				// Truck carrying only the cylinder's truck number.
				var truck =
					TruckDataAccess.SelectAll()
						.FirstOrDefault(curTruck => curTruck.TruckNumber == CylinderViewModel.Truck.TruckNumber) ??
					new Truck {TruckNumber = CylinderViewModel.Truck.TruckNumber};

				_LoadTruck(truck);
			}

			RaisePropertyChanged(() => Ownership);
		}

		public override void Refresh(object data)
		{
			base.Refresh(data);

			// The object is routed by its runtime type. Any other type gets only the base refresh
			// and the can-execute update below.
			if (data is Cylinder)
			{
				LoadCylinder((Cylinder)data);
			}
			else if (data is CylinderWorkflowState)
			{
				LoadWorkflowState((CylinderWorkflowState)data);
			}
			else if (data is Inventory)
			{
				LoadItem((Inventory)data);
			}
			else if (data is ScanResult)
			{
				LoadScanResult((ScanResult)data);
			}
			else if (data is Truck)
			{
				_LoadTruck((Truck)data);
			}
			else if (data is Location)
			{
				SetLocation((Location)data, true);
			}

			// Validity is re-evaluated after every refresh because any loaded value can add or
			// clear a field error.
			SaveCommand.RaiseCanExecuteChanged();
		}

		public override bool WorkFlowAllowsLot()
		{
			return true;
		}

		private void _LoadTruck(Truck truck)
		{
			mTruck = truck;

			CylinderViewModel.Truck = truck;
			// Passing null clears any truck error, including the invalid-truck error set in
			// LoadCylinder.
			HandleError(CylinderFieldType.Truck, null);
			RaisePropertyChanged(() => TruckNumber);
		}

		private async Task _Save()
		{
			UserDialogs.ShowLoading("Saving cylinder...");

			// The source type, initials and ownership below are set on a copy of the view model's
			// cylinder.
			var cylinder = CylinderViewModel.Cylinder.Copy();
			cylinder.CylinderSourceType = CylinderSourceType.TimsPlantVerifyChange;
			cylinder.UserInitials = ViewModelHelper.LocalSettings.Initials;

			// Distributor and exchange ownership are re-derived from IsExchange. For example,
			// ExchangeOwned on a cylinder whose IsExchange is false is saved as DistributorOwned.
			// Other ownership types pass through unchanged.
			if (CylinderViewModel.OwnershipType == CylinderOwnershipTypes.DistributorOwned ||
				CylinderViewModel.OwnershipType == CylinderOwnershipTypes.ExchangeOwned)
			{
				CylinderViewModel.OwnershipType = CylinderViewModel.Cylinder.IsExchange
					? CylinderOwnershipTypes.ExchangeOwned
					: CylinderOwnershipTypes.DistributorOwned;
			}

			cylinder.OwnershipType = CylinderViewModel.OwnershipType;

			cylinder.BarcodeEnumerationMethod = CylinderViewModel.Cylinder.BarcodeEnumerationMethod;

			var updateResult = await CylinderManager.UpdateCylinder(cylinder);

			// The loading dialog is hidden before either outcome is reported.
			UserDialogs.HideLoading();
			if (updateResult.Success)
			{
				CancelCommand.Execute(null);
				return;
			}

			DialogManager.Show(
				new DialogMessage
				{
					ButtonAcceptText = "OK",
					Message = updateResult.Message,
					Title = "Cylinder Save Error",
					AcceptAction = () =>
					{
						// Only an error message containing this text, matched after ToLower, drops
						// the lock id and leaves the page. With a null lock id, the cancel path
						// skips the unlock request.
						if (updateResult.Message.ToLower().Contains("cylinder has been updated by another user"))
						{
							CylinderViewModel.LockId = null;
							CancelCommand.Execute(null);
						}
					}
				});
		}

		protected ILocationManager LocationManager => mLocationManager.Value;

		protected ITruckDataAccess TruckDataAccess => mTruckDataAccess.Value;

		protected override void ExecuteSearch(CylinderFieldType fieldType)
		{
			if (fieldType == CylinderFieldType.Truck)
			{
				// With the workflow disabled, the search lock is released without navigating.
				if (IsWorkflowDisabled)
				{
					ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(SearchCommand.Name));
					return;
				}

				NavigateForward(DestinationMappings.TruckListPage, mTruck);
			}
			else
			{
				base.ExecuteSearch(fieldType);
			}
		}

		protected override void HandleError(CylinderFieldType cylinderFieldType, ErrorInfo errorInfo)
		{
			// Counting before and after limits the save button refresh to calls that actually
			// added or removed an error.
			var initialErrorCount = Errors.Count;
			base.HandleError(cylinderFieldType, errorInfo);

			if (Errors.Count != initialErrorCount)
				SaveCommand.RaiseCanExecuteChanged(); //Update the save button accordingly
		}
	}
}
