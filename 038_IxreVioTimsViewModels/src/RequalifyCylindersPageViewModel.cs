/*
 * Collects the retest date and workflow state that the requalify scan applies to every scanned
 * cylinder. The RetestDate text is checked by three rules. ValidateAndFormatRetestDate parses the
 * text, turns a short entry into a full date, writes the normalized text back and recomputes
 * CanExecuteScanning. The date picker sets DateTime, whose setter fills the text and validates it
 * again. LoadScanData copies the last parsed date into the cylinder handed to scanning. Initialize
 * creates RetestDate, so it must run before any member that reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Core.Validation.Cylinder;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Validation;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using GalaSoft.MvvmLight.Command;

namespace IxreVio.Tims.ViewModels
{
    public class RequalifyCylindersPageViewModel : BaseTransferTransitionRequalifyPageViewModel
    {
        private readonly LazyDependency<ICylinderManager> mCylinderManager =
            new LazyDependency<ICylinderManager>();

        private TimsRelayCommand mCancelCommand;
        private TimsRelayCommand<object> mDatePickerCommand;
        private DateTime mDateTime;
        private ValidatableObject<string> mRetestDate;
        private TimsRelayCommand<object> mVerifyCommand;

        /// <summary>
        /// Holds the last date that parsed successfully; it keeps its old value when validation
        /// fails, and LoadScanData copies that value.
        /// </summary>
        private DateTime mRetestDateTime;

        public Func<DateTime> CalculatePickerDate => CalculateThePickerDate;

        /// <summary>
        /// The action lock blocks repeat taps. After Cancel, _SetDefaults clears the date and
        /// reloads the configured default workflow state.
        /// </summary>
        public override TimsRelayCommand CancelCommand => mCancelCommand ?? (mCancelCommand =
              new TimsRelayCommand(() =>
              {
                  if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mCancelCommand.Name)))
                  {
                      Cancel();
                      _SetDefaults();
                      ActionLockCoordinator.UnlockAction(BuildActionUri(mCancelCommand.Name));
                  }
              })
          );

        public TimsRelayCommand<object> DatePickerCommand
        {
            get
            {
                if (mDatePickerCommand == null)
                {
                    mDatePickerCommand = new TimsRelayCommand<object>(dateType =>
                    {
                        if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mDatePickerCommand.Name)))
                        {
                            // The command parameter must be a boxed CylinderFieldType, or the cast
                            // throws.
                            DateType = (CylinderFieldType)dateType;

                            ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mDatePickerCommand.Name));
                        }
                    });
                }

                return mDatePickerCommand;
            }
        }

        public DateTime DateTime
        {
            get { return mDateTime; }
            set
            {
                Set(ref mDateTime, value);
                // MinValue is ignored so that clearing the picker does not write a date into the
                // text field.
                if (mDateTime != DateTime.MinValue)
                {
                    RetestDate.Value = DateTime.ToString("d");
                    ValidateAndFormatRetestDate();
                }
            }
        }

        public CylinderFieldType DateType { get; set; }

        public override bool IsRetestDateVisible => true;

        public override string PageTitle
        {
            get { return "Requalify"; }
            // The setter ignores the value, so the title always reads "Requalify".
            set { return; }
        }

        public ValidatableObject<string> RetestDate
        {
            get { return mRetestDate; }
            set { Set(ref mRetestDate, value); }
        }

        public TimsRelayCommand<object> VerifyCommand
        {
            get
            {
                if (mVerifyCommand == null)
                {
                    mVerifyCommand = new TimsRelayCommand<object>(fieldType =>
                    {
                        if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mVerifyCommand.Name)))
                        {
                            ValidateAndFormatRetestDate();
                            ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mVerifyCommand.Name));
                        }
                    });
                }

                return mVerifyCommand;
            }
        }

        protected ICylinderManager CylinderManager => mCylinderManager.Value;

        /// <summary>
        /// Writes the field directly, bypassing the DateTime setter, so the text is neither changed
        /// nor validated and no change notification is raised.
        /// </summary>
        public virtual DateTime CalculateThePickerDate()
        {
            mDateTime = CylinderManager.CalculateDatePickerInitialValue(CylinderFieldType.RetestDate, RetestDate.Value);
            return mDateTime;
        }

        public override List<CylinderWorkflowState> FilterValidWorkflowStates(
            List<CylinderWorkflowState> currentStates)
        {
            // Removes the same four statuses that the scan page rejects, so they cannot be chosen
            // as the target state.
            return currentStates.Where(state => state.StatusType != CylinderStatusType.Frozen &&
                                                state.StatusType != CylinderStatusType.Lost &&
                                                state.StatusType != CylinderStatusType.OutOfScope &&
                                                state.StatusType != CylinderStatusType.Retired)
                .ToList();
        }

        public override void Initialize()
        {
            base.Initialize();

            RetestDate = new ValidatableObject<string>();

            // Rules are checked in order: the date must be non-blank, must match
            // RetestDateFormats, and must lie in the future.
            RetestDate.ValidationRules.Add(new IsDateNonBlankValidRule<string>());
            RetestDate.ValidationRules.Add(new IsDateValidRule<string>(MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.RetestDateFormats));
            RetestDate.ValidationRules.Add(new IsFutureDateValidRule<string>(MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.RetestDateFormats));

            ShowMenuIcon = true;
            // Runs after the rules are added, so the empty default date is validated and
            // CanExecuteScanning reflects that result.
            _SetDefaults();
            mValidatables.Add(RetestDate);
        }

        protected override void LoadScanData(Cylinder cylinder)
        {
            cylinder.RetestDate = mRetestDateTime;
        }

        public override void ValidateAndFormatRetestDate()
        {
            RetestDate.Validate();
            if (RetestDate.IsValid)
            {
                DateTime parsedDateTime;
                if (RetestDate.Value.NullTrim().TryParseDate(MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.RetestDateFormats,
                    out parsedDateTime))
                {
                    mRetestDateTime = parsedDateTime;
                    // An entry shorter than six characters is treated as having no day. For
                    // example, a short entry that parses to March 2027 becomes 1 March 2027 when
                    // RetestDay is zero, and 31 March 2027 otherwise.
                    if (RetestDate.Value.Length < 6)
                    {
                        mRetestDateTime = StaticConfiguration.Cylinder.RetestDay == decimal.Zero
                            ? new DateTime(parsedDateTime.Year, parsedDateTime.Month, 1)
                            : new DateTime(parsedDateTime.Year, parsedDateTime.Month,
                                DateTime.DaysInMonth(parsedDateTime.Year, parsedDateTime.Month));
                    }
                    // Writing the value back shows the normalized short-date form to the user.
                    RetestDate.Value = mRetestDateTime.ToString("d");
                }
            }
            // Recomputed even when the date is invalid, so scanning is disabled by a bad entry.
            CanExecuteScanning = _CanExecuteScanning();
        }

        private void _SetDefaults()
        {
            RetestDate.Value = string.Empty;
            ValidateAndFormatRetestDate();
            if (StaticConfiguration.Cylinder.DefaultRequalifyState != null)
                LoadWorkflowState(StaticConfiguration.Cylinder.DefaultRequalifyState);
        }
    }
}
