/*
 * Backs a page where the user picks a location and a cylinder workflow state before scanning tags.
 * Initialize builds two externally validated fields and the list of workflow states to offer.
 * Refresh takes the item chosen on a list page and routes it to LoadLocation, LoadWorkflowState or
 * LoadTruck. Each load recomputes CanExecuteScanning, which gates ScanCommand: that command builds
 * a Cylinder from the stored selections, lets subclasses add to it through LoadScanData, and
 * navigates to the tag scanning page. Initialize must run before any load, scan or Cancel, since
 * they use the fields and collections it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Validation;

using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
	public abstract class BaseTransferTransitionRequalifyPageViewModel : BasePageHelperViewModel<ViewModelHelper>, ITransferTransitionRequalifyPageViewModel
	{
		#region Fields

		/// <summary>
		/// Cached result of _CanExecuteScanning, recomputed after each load and after Cancel, and
		/// checked by ScanCommand before it does anything.
		/// </summary>
		private bool mCanExecuteScanning;
		private TimsRelayCommand<object> mDisplayErrorCommand;
		/// <summary>
		/// Raw selections kept beside the display strings held in Location and WorkFlowState;
		/// ScanCommand and SearchCommand read these, not the strings.
		/// </summary>
		private Location mLocation;
		private TimsRelayCommand mScanCommand;
		private TimsRelayCommand<object> mSearchCommand;
		private CylinderWorkflowState mWorkflowState;
		/// <summary>
		/// States offered on the workflow selection page, set once in Initialize.
		/// </summary>
		private List<CylinderWorkflowState> mCylinderWorkflowStates;

		/// <summary>
		/// Fields that must all report valid before scanning is allowed; Initialize fills it with
		/// Location and WorkFlowState.
		/// </summary>
		protected List<IValidatable> mValidatables;
		protected Truck Truck;

		public ValidatableObject<string> mValidatableLocation;
		public ValidatableObject<string> mValidatableWorkFlowState;

		#endregion
		#region Abstract Properties

		public abstract TimsRelayCommand CancelCommand
		{
			get;
		}

		#endregion
		#region Properties

		public bool CanExecuteScanning
		{
			get { return mCanExecuteScanning; }
			set { Set (ref mCanExecuteScanning, value); }
		}

		public TimsRelayCommand<object> DisplayErrorCommand
		{
			get
			{
				// Created once on first read; by the time the lambda runs the field is assigned,
				// so reading mDisplayErrorCommand.Name inside it works.
				return mDisplayErrorCommand ?? (mDisplayErrorCommand = new TimsRelayCommand<object> ((errorType) =>
				{
					if (ActionLockCoordinator.CanActionExecute (BuildActionUri (mDisplayErrorCommand.Name)))
					{
						ErrorInfo errorInfo;
						// The parameter is cast to CylinderFieldType, so the binding must pass
						// that enum; a type with no entry in Errors shows no dialog but still
						// reaches the unlock below.
						if (Errors.TryGetValue ((CylinderFieldType) errorType, out errorInfo))
						{
							DialogManager.Show (new DialogMessage
							                    {
								                    ButtonAcceptText = "OK",
								                    Message = errorInfo.Description,
								                    Title = errorInfo.Title,
							                    });
						}

						ActionLockCoordinator.UnlockActionWithDelay (BuildActionUri (mDisplayErrorCommand.Name));
					}
				}));
			}
		}

		public Dictionary<CylinderFieldType, ErrorInfo> Errors
		{
			get;
			set;
		}

		public virtual bool IsRetestDateVisible
		{
			get { return false; }
		}

		public virtual bool IsTruckVisible
		{
			get { return false; }
		}

		public bool IsUsingCameraAsScanner
		{
			get { return ViewModelHelper.IsUsingCameraAsScanner; }
		}

		public virtual bool IsWorkflowRequired
		{
			get { return true; }
		}

		public ValidatableObject<string> Location
		{
			get { return mValidatableLocation; }
			set
			{
				Set (ref mValidatableLocation, value);
			}
		}

		public virtual string LocationPrompt
		{
			get { return "LOCATION"; }
		}

		public TimsRelayCommand ScanCommand
		{
			get
			{
				return mScanCommand ?? (mScanCommand = new TimsRelayCommand (() =>
				{
					// A tap while either field is missing or invalid does nothing.
					if (CanExecuteScanning)
					{
						if (ActionLockCoordinator.CanActionExecute (BuildActionUri (mScanCommand.Name)))
						{
							// Relies on both LoadLocation and LoadWorkflowState having run, since
							// mLocation is dereferenced with no null check.
							var cylinder = new Cylinder
							               {
								               Location = mLocation.LocationCode,
								               LocationId = mLocation.LocationId,
								               WorkflowState = mWorkflowState
							               };
							LoadScanData (cylinder);

							NavigateForward (DestinationMappings.TagScanningMasterPage, cylinder);
						}
					}
				}));
			}
		}

		public TimsRelayCommand<object> SearchCommand
		{
			get
			{
				return mSearchCommand ?? (mSearchCommand = new TimsRelayCommand<object> ((fieldType) =>
				{
					if (ActionLockCoordinator.CanActionExecute (BuildActionUri (mSearchCommand.Name)))
					{
						// Field types other than these three fall through and do nothing.
						switch ((CylinderFieldType) fieldType)
						{
							case CylinderFieldType.Location:
							{
								NavigateForward (DestinationMappings.LocationFavoritesListPage, mLocation);
								break;
							}
							case CylinderFieldType.Truck:
							{
								NavigateForward (DestinationMappings.TruckListPage, Truck);
								break;
							}
							case CylinderFieldType.WorkFlowState:
							{
								// Sends the filtered list paired with the name of the current
								// state, or null when no state has been loaded yet.
								NavigateForward (DestinationMappings.WorkflowStatesPage, new Tuple<List<CylinderWorkflowState>, string> (FilterValidWorkflowStates(mCylinderWorkflowStates), mWorkflowState?.State));
								break;
							}
						}
					}
				}));
			}
		}

		public ValidatableObject<string> WorkFlowState
		{
			get { return mValidatableWorkFlowState; }
			set { Set (ref mValidatableWorkFlowState, value); }
		}
		#endregion
		#region Methods
		/// <summary>
		/// Hook for subclasses to narrow the offered states; the base returns the same list
		/// instance unchanged.
		/// </summary>
		public virtual List<CylinderWorkflowState> FilterValidWorkflowStates(List<CylinderWorkflowState> currentStates)
		{
			return currentStates;
		}

		public virtual void Initialize ()
		{
			mValidatables = new List<IValidatable> ();
			Errors = new Dictionary<CylinderFieldType, ErrorInfo> ();

			ShowMenuIcon = true;

			Location = new ValidatableObject<string>
			           {
				           RequiresExternalValidation = true
			           };
			// With RequiresExternalValidation set, the field counts as valid only once a load sets
			// ValidatedExternally, besides being non-blank.
			Location.ValidationRules.Add (new IsNonBlankValidRule<string> ());
			Location.Value = string.Empty;

			WorkFlowState = new ValidatableObject<string>
			                {
				                RequiresExternalValidation = true
			                };
			WorkFlowState.ValidationRules.Add (new IsNonBlankValidRule<string> ());
			WorkFlowState.Value = string.Empty;

			mValidatables.Add (Location);
			mValidatables.Add (WorkFlowState);

			// In-transit and hold states are never offered for selection.
			mCylinderWorkflowStates = StaticConfiguration.Cylinder.CylinderWorkflowStates.Where(state => state.StatusType != CylinderStatusType.InTransit && state.StatusType != CylinderStatusType.Hold).ToList();
		}

		public void LoadLocation (Location location)
		{
			mLocation = location;
			// Display text joins code and description, e.g. code A1 and description Dock give "A1
			// - Dock".
			Location.Value = $"{mLocation.LocationCode.NullTrim ()} - {mLocation.Description.NullTrim ()}";
			// Marks the field as externally validated so it can count as valid in
			// _CanExecuteScanning.
			Location.ValidatedExternally = true;
			CanExecuteScanning = _CanExecuteScanning ();
		}

		public void LoadWorkflowState (CylinderWorkflowState workflowState)
		{
			mWorkflowState = workflowState;
			WorkFlowState.Value = mWorkflowState.ToString ();
			WorkFlowState.ValidatedExternally = true;
			CanExecuteScanning = _CanExecuteScanning ();
		}

		public override void Refresh (object data)
		{
			base.Refresh (data);

			// Checks location, then workflow state, then truck; the first match is loaded and
			// returns, and any other data type is left to base.Refresh only.
			var location = data as Location;
			if (location != null)
			{
				LoadLocation (location);
				return;
			}

			var workflowState = data as CylinderWorkflowState;
			if (workflowState != null)
			{
				LoadWorkflowState (workflowState);
				return;
			}

			var truck = data as Truck;
			if (truck != null)
			{
				LoadTruck (truck);
			}
		}

		public virtual void ValidateAndFormatRetestDate()
		{
		}

		protected bool _CanExecuteScanning ()
		{
			// Both conditions are needed: any entry in Errors blocks scanning even when every
			// field is valid.
			return mValidatables.All (validatable => validatable.IsValid) && !Errors.Any ();
		}

		protected void Cancel ()
		{
			// Clearing the selections and display values, then recomputing, turns scanning off
			// until new choices are loaded.
			mWorkflowState = null;
			mLocation = null;
			Location.Value = string.Empty;
			WorkFlowState.Value = string.Empty;
			CanExecuteScanning = _CanExecuteScanning ();
		}

		/// <summary>
		/// Hook for subclasses to put extra data on the cylinder before navigation; the base adds
		/// nothing.
		/// </summary>
		protected virtual void LoadScanData (Cylinder cylinder)
		{
		}

		/// <summary>
		/// The stored truck is what SearchCommand passes to the truck list page.
		/// </summary>
		protected virtual void LoadTruck (Truck truck)
		{
			Truck = truck;
		}

		#endregion
	}
}
