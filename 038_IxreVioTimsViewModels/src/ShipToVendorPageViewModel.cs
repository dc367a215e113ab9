/*
 * Drives the ship-to-vendor entry page, where the user picks a workflow state, an optional truck,
 * a vendor and a send date before scanning cylinders. The Errors dictionary holds one entry per
 * invalid field. HandleError updates it and recomputes CanScanCylinders, so scanning is enabled
 * only while no field has an error. Choices made on list pages come back through Refresh and are
 * loaded by their runtime type, while a vendor number typed by hand is checked by a payables
 * vendor search. Initialize must run first, because it builds the workflow list and, through
 * _Initialize, the Errors dictionary that HandleError and the VendorNumber setter use.
 */
namespace IxreVio.Tims.ViewModels
{
   using IxreVio.MobileCore.IocService;
   using IxreVio.MobileCore.Models;
   using IxreVio.MobileCore.Models.Enums;
   using IxreVio.MobileCore.Models.Extensions;
   using IxreVio.MobileCore.ViewModels;
   using IxreVio.Tims.Managers.Contracts;
   using IxreVio.Tims.Models;
   using IxreVio.MobileCore.Core;
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using System.Threading.Tasks;
   using IxreVio.MobileCore.Core.Validation.Cylinder;

   public class ShipToVendorPageViewModel : BasePageHelperViewModel<ViewModelHelper>
   {
      // Private member variables:
      private readonly LazyDependency<ICylinderManager> mCylinderManager = new LazyDependency<ICylinderManager>();
      private readonly LazyDependency<IPayablesManager> mPayablesManager = new LazyDependency<IPayablesManager>();
      private TimsRelayCommand mCancelCommand;
      private bool mCanScanCylinders;
      private TimsRelayCommand<object> mDatePickerCommand;
      /// <summary>
      /// The date exists in three forms. This field is the text shown or typed, mDateTime is the
      /// picker value, and mDateTimeSentToVendor is set only when the text parses.
      /// </summary>
      private string mDateSentToVendor;
      private DateTime mDateTime;
      private TimsRelayCommand<object> mDisplayErrorCommand;
      private TimsRelayCommand mScanCylindersCommand;
      private TimsRelayCommand<object> mSearchCommand;
      private string mVendorName;
      private string mVendorNumber;
      private TimsRelayCommand<object> mVerifyCommand;
      private CylinderWorkflowState mWorkFlowState;
      private DateTime? mDateTimeSentToVendor;
      private Truck mTruck;
      private Vendor mVendor;

      // Public Properties:
      public Func<DateTime> CalculatePickerDate
      {
         get
         {
            // Hands the view a delegate, so the picker's starting date is computed when the view
            // asks for it.
            return CalculateThePickerDate;
         }
      }

      public TimsRelayCommand CancelCommand
      {
         get
         {
            // Cancel resets every field through _Initialize. TruckNumber and WorkFlowState are
            // computed from fields, so they need explicit change notifications.
            return mCancelCommand ?? (mCancelCommand = new TimsRelayCommand(
                () =>
                {
                   if (ActionLockCoordinator.CanActionExecute(this.BuildActionUri(mCancelCommand.Name)))
                   {
                      this._Initialize();
                      RaisePropertyChanged(() => TruckNumber);
                      RaisePropertyChanged(() => WorkFlowState);
                      ActionLockCoordinator.UnlockAction(this.BuildActionUri(mCancelCommand.Name));
                   }
                }));
         }
      }

      public bool CanScanCylinders
      {
         get
         {
            return mCanScanCylinders;
         }
         set
         {
            Set(ref mCanScanCylinders, value);
         }
      }

      public TimsRelayCommand<object> DatePickerCommand
      {
         get
         {
            return mDatePickerCommand ?? (mDatePickerCommand = new TimsRelayCommand<object>(
                (dateType) =>
                {
                   if (ActionLockCoordinator.CanActionExecute(this.BuildActionUri(mDatePickerCommand.Name)))
                   {
                      // This command only takes the action lock and releases it after a delay.
                      ActionLockCoordinator.UnlockActionWithDelay(this.BuildActionUri(mDatePickerCommand.Name));
                   }
                }));
         }
      }

      public string DateSentToVendor
      {
         get
         {
            return mDateSentToVendor;
         }
         set
         {
            Set(ref mDateSentToVendor, value);
         }
      }

      public DateTime DateTime
      {
         get
         {
            return mDateTime;
         }
         set
         {
            Set(ref mDateTime, value);

            // The default MinValue is skipped, so an unset picker never overwrites the text. A
            // real date is written with the current culture's "d" pattern and then validated,
            // which also sets the parsed date.
            if (mDateTime != DateTime.MinValue)
            {
               // Take date from picker and put it into DateSentToVendor
               DateSentToVendor = DateTime.ToString("d");
               _ValidateFormatDateSentToVendor();
            }
         }
      }

      public TimsRelayCommand<object> DisplayErrorCommand
      {
         get
         {
            return mDisplayErrorCommand ?? (mDisplayErrorCommand = new TimsRelayCommand<object>(
                (fieldType) =>
                {
                   if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mDisplayErrorCommand.Name)))
                   {
                      // The parameter must be a boxed CylinderFieldType, or the cast throws. A
                      // field without an error shows no dialog.
                      if (Errors.TryGetValue((CylinderFieldType)fieldType, out ErrorInfo errorInfo))
                      {
                         DialogManager.Show(new DialogMessage
                         {
                            ButtonAcceptText = "OK",
                            Message = errorInfo.Description,
                            Title = errorInfo.Title
                         });
                      }

                      ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mDisplayErrorCommand.Name));
                   }
                }));
         }
      }

      public Dictionary<CylinderFieldType, ErrorInfo> Errors { get; set; }

      public bool IsUsingCameraAsScanner => ViewModelHelper.IsUsingCameraAsScanner;

      public TimsRelayCommand ScanCylindersCommand
      {
         get
         {
            return mScanCylindersCommand ?? (mScanCylindersCommand = new TimsRelayCommand(
                () =>
                {
                   // CanScanCylinders is true only when Errors is empty. A DateSentToVendor error
                   // is cleared only where a parse succeeds and sets mDateTimeSentToVendor, and
                   // that happens before its Value is read here.
                   if (CanScanCylinders && ActionLockCoordinator.CanActionExecute(BuildActionUri(mScanCylindersCommand.Name)))
                   {
                      var model = new ShipToVendorModel
                      {
                         CylinderWorkflowState = mWorkFlowState,
                         Truck = mTruck ?? new Truck { TruckNumber = 0 },
                         Vendor = mVendor,
                         DateSentToVendor = mDateTimeSentToVendor.Value
                      };

                      NavigateForward(DestinationMappings.TagScanningMasterPage, model);
                   }
                }));
         }
      }

      public TimsRelayCommand<object> SearchCommand
      {
         get
         {
            return mSearchCommand ?? (mSearchCommand = new TimsRelayCommand<object>(
                async (fieldType) =>
                {
                   if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSearchCommand.Name)))
                   {
                      // Nothing in this handler sets keepLocked, so the lock is always released
                      // after a delay.
                      bool keepLocked = false;

                      switch ((CylinderFieldType)fieldType)
                      {
                         case CylinderFieldType.Truck:
                            // The truck list gets the current truck. The vendor list is
                            // pre-filtered by the typed number.
                            NavigateForward(DestinationMappings.TruckListPage, mTruck);
                            break;

                         case CylinderFieldType.Vendor:
                            NavigateForward(DestinationMappings.VendorListPage, new VendorListPageModel { FilterText = VendorNumber });
                            break;

                         case CylinderFieldType.WorkFlowState:
                            // The workflow page gets the allowed states and the name of the
                            // selected state, which is null when none is selected.
                            NavigateForward(DestinationMappings.WorkflowStatesPage, new Tuple<List<CylinderWorkflowState>, string>(ValidWorkflowStates, mWorkFlowState?.State));
                            break;
                      }

                      if (!keepLocked)
                      {
                         ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSearchCommand.Name));
                      }
                   }
                }));
         }
      }

      public string TruckNumber
      {
         get
         {
            if (mTruck != null)
            {
               return mTruck.ToString();
            }

            return string.Empty;
         }
      }

      public List<CylinderWorkflowState> ValidWorkflowStates { get; set; }

      public string VendorName
      {
         get
         {
            return mVendorName;
         }
         set
         {
            Set(ref mVendorName, value);
         }
      }
      public string VendorNumber
      {
         get
         {
            return mVendorNumber;
         }
         set
         {
            // A changed number is not verified, so it holds a vendor error until a search or the
            // vendor list loads a vendor for it.
            if (Set(ref mVendorNumber, value))
            {
               HandleError(CylinderFieldType.Vendor, ErrorInfo.ToInvalidVendor(mVendorNumber));
            }

            if (string.IsNullOrEmpty(mVendorNumber))
            {
               VendorName = string.Empty;
            }
            else
            {
               VendorName = mVendor?.VendorName ?? string.Empty;
            }
         }
      }

      public TimsRelayCommand<object> VerifyCommand
      {
         get
         {
            return mVerifyCommand ?? (mVerifyCommand = new TimsRelayCommand<object>(
                async (fieldType) =>
                {
                   if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mVerifyCommand.Name)))
                   {
                      // This formatting is posted to the main thread and may run later.
                      // _SearchVendor formats the number itself, so the search does not rely on
                      // it.
                      ThreadCoordinator.BeginInvokeOnMainThread(() => VendorNumber = DataFormatter.FormatVendor(VendorNumber));

                      // Any field type other than Vendor revalidates the date text.
                      if ((CylinderFieldType)fieldType == CylinderFieldType.Vendor)
                      {
                         _HandleVendorResults(await _SearchVendor());
                      }
                      else
                      {
                         _ValidateFormatDateSentToVendor();
                      }

                      ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mVerifyCommand.Name));
                   }
                }));
         }
      }

      public string WorkFlowState
      {
         get
         {
            if (mWorkFlowState != null)
            {
               return mWorkFlowState.ToString();
            }

            return string.Empty;
         }
      }

      protected ICylinderManager CylinderManager
      {
         get
         {
            return mCylinderManager.Value;
         }
      }

      protected IPayablesManager PayablesManager
      {
         get
         {
            return mPayablesManager.Value;
         }
      }

      // Public Methods:
      public virtual DateTime CalculateThePickerDate()
      {
         // The value is written to the backing field, which bypasses the DateTime setter, so there
         // is no notification and no revalidation.
         mDateTime = CylinderManager.CalculateDatePickerInitialValue(
             CylinderFieldType.DateSentToVendor,
             DateSentToVendor);

         return mDateTime;
      }

      public void Initialize()
      {
         // Menu Icon:
         ShowMenuIcon = true;

         PageTitle = "To Vendor";

         // Build workflow states list for use in workflow state search
         ValidWorkflowStates = StaticConfiguration.Cylinder.CylinderWorkflowStates.Where(
             state =>
             state.StatusType != CylinderStatusType.Retired &&
             state.StatusType != CylinderStatusType.FilledInventory &&
             state.StatusType != CylinderStatusType.FilledInventory &&
             state.StatusType != CylinderStatusType.FilledInventory &&
             state.StatusType != CylinderStatusType.AtVendor).ToList();

         // Runs after the list is built, so the default state and the fields are set on a ready
         // list.
         _Initialize();
      }

      public override void Refresh(object data)
      {
         // After the base handling, the data is matched by runtime type and the first match
         // returns. Data of any other type is ignored here; for example, a Vendor returned from
         // the vendor list goes to _LoadVendor.
         base.Refresh(data);

         var workflowState = data as CylinderWorkflowState;
         if (workflowState != null)
         {
            _LoadWorkflowState(workflowState);
            return;
         }

         var truck = data as Truck;
         if (truck != null)
         {
            _LoadTruck(truck);
            return;
         }

         var vendor = data as Vendor;
         if (vendor != null)
         {
            _LoadVendor(vendor);
         }
      }

      private bool _CanScanCylinders()
      {
         // Sets the property as well as returning it, so views bound to it are notified.
         CanScanCylinders = !Errors.Any();
         return CanScanCylinders;
      }

      private void _HandleVendorResults(Result<List<Vendor>> searchResult)
      {
         // When this returns true, the method stops and leaves the vendor, name and vendor error
         // unchanged.
         if (TryHandleApiResult(searchResult, NavigateForward))
         {
            return;
         }

         if (searchResult.Value != null && searchResult.Value.Any())
         {
            // If several vendors match, the first one is taken.
            mVendor = searchResult.Value.First();
         }
         else
         {
            mVendor = null;
            DialogManager.Show(new DialogMessage
            {
               ButtonAcceptText = "OK",
               Message = "Vendor not found",
               Title = "Vendor Search"
            });
         }

         VendorName = mVendor?.VendorName ?? string.Empty;
         // The vendor error is cleared only when a vendor was found. Otherwise it is recorded for
         // the current number.
         HandleError(CylinderFieldType.Vendor, mVendor == null ? ErrorInfo.ToInvalidVendor(VendorNumber) : null);
         RaisePropertyChanged(() => VendorName);
      }

      private void _Initialize()
      {
         // A new dictionary drops the old errors. Later HandleError calls raise notifications only
         // when the error count changes.
         Errors = new Dictionary<CylinderFieldType, ErrorInfo>();
         mTruck = null;
         mWorkFlowState = null;
         mVendor = null;
         VendorName = string.Empty;
         VendorNumber = string.Empty;

         // Default the Workflow state
         if (StaticConfiguration.Cylinder.DefaultShipToVendorState != null)
         {
            _LoadWorkflowState(StaticConfiguration.Cylinder.DefaultShipToVendorState);
         }
         else
         {
            HandleError(CylinderFieldType.WorkFlowState, ErrorInfo.ToInvalidWorkFlowState());
         }

         // Assigning today runs the date validation through the setter. A vendor error is then
         // recorded for the empty number, so scanning waits for a vendor.
         DateTime = DateTime.Today;
         HandleError(CylinderFieldType.Vendor, ErrorInfo.ToInvalidVendor(VendorNumber));
      }

      private void _LoadTruck(Truck truck)
      {
         mTruck = truck;
         RaisePropertyChanged(() => TruckNumber);
      }

      private void _LoadVendor(Vendor vendor)
      {
         mVendor = vendor;
         // Writes the backing field so that the VendorNumber setter, which would add a vendor
         // error for a changed number, does not run. The error clearing and notifications are done
         // by hand here instead.
         mVendorNumber = vendor.VendorNumber.NullTrim();
         HandleError(CylinderFieldType.Vendor, null);
         VendorName = mVendor?.VendorName ?? string.Empty;
         RaisePropertyChanged(() => VendorNumber);
         RaisePropertyChanged(() => VendorName);
      }

      private void _LoadWorkflowState(CylinderWorkflowState state)
      {
         mWorkFlowState = state;
         // A loaded state always counts as valid, so its error is removed.
         HandleError(CylinderFieldType.WorkFlowState, null);
         RaisePropertyChanged(() => WorkFlowState);
      }

      private async Task<Result<List<Vendor>>> _SearchVendor()
      {
         // The loading indicator stays up until the search call returns.
         UserDialogs.ShowLoading("Searching for vendor...");

         // The field is formatted directly, and the change notification is posted to the main
         // thread.
         mVendorNumber = DataFormatter.FormatVendor(VendorNumber);

         ThreadCoordinator.BeginInvokeOnMainThread(() => RaisePropertyChanged(() => VendorNumber));

         var response = await PayablesManager.SearchVendors(new Vendor()
         {
            VendorNumber = mVendorNumber
         });

         UserDialogs.HideLoading();

         return response;
      }

      private void _ValidateFormatDateSentToVendor()
      {
         // Cleared first, so any text that fails validation leaves no parsed date behind.
         mDateTimeSentToVendor = null;
         var sendDate = DateSentToVendor.NullTrim();
         // The error is built from the raw text and dropped only when parsing succeeds.
         ErrorInfo error = ErrorInfo.ToInvalidDateSentToVendor(DateSentToVendor);

         // The placeholder texts "0" and "00/00/0000" and empty text are rejected before parsing
         // against the engine's accepted formats. A successful parse rewrites the text in the "d"
         // pattern.
         if (sendDate != "0" &&
            sendDate != "00/00/0000" &&
            !string.IsNullOrEmpty(sendDate) &&
            sendDate.TryParseDate(MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.DateSentToVendorFormats, out DateTime parsedDate))
         {
            DateSentToVendor = parsedDate.ToString("d");
            mDateTimeSentToVendor = parsedDate;
            error = null;
         }

         HandleError(CylinderFieldType.DateSentToVendor, error);
      }

      protected virtual void HandleError(CylinderFieldType cylinderFieldType, ErrorInfo errorInfo)
      {
         // Notification and the scan check run only when the count changes. For example, replacing
         // a Vendor error with another Vendor error keeps the count at 1, so nothing is raised,
         // and scanning stays disabled as it should.
         var originalErrorCount = Errors.Count;

         Errors.Remove(cylinderFieldType);

         if (errorInfo != null)
         {
            Errors.Add(cylinderFieldType, errorInfo);
         }

         if (Errors.Count != originalErrorCount)
         {
            RaisePropertyChanged(() => Errors);
            _CanScanCylinders();
         }
      }
   }
}
