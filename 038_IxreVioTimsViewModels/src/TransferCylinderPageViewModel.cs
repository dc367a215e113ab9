/*
 * Sets up the transfer page, where the user picks a destination location and, optionally, a truck;
 * no workflow state is needed. Initialize removes the workflow field from validation. LoadScanData
 * passes the truck number to each scanned cylinder.
 */
using GalaSoft.MvvmLight.Command;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Validation;
using IxreVio.Tims.Models;
using IxreVio.MobileCore.Core;

namespace IxreVio.Tims.ViewModels
{
    public class TransferCylinderPageViewModel : BaseTransferTransitionRequalifyPageViewModel
    {
        private TimsRelayCommand mCancelCommand;

        public override TimsRelayCommand CancelCommand => mCancelCommand ?? (mCancelCommand =
            new TimsRelayCommand(() =>
            {
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mCancelCommand.Name)))
                {
                    // Clears the truck and raises TruckNumber, which is computed and would not
                    // refresh on its own.
                    Truck = null;
                    RaisePropertyChanged(() => TruckNumber);
                    Cancel();

                    ActionLockCoordinator.UnlockAction(BuildActionUri(mCancelCommand.Name));
                }
            })
        );

        public override bool IsTruckVisible => true;

        public override bool IsWorkflowRequired => false;

        public override string LocationPrompt => "TRANSFER TO LOCATION";

        public override string PageTitle
        {
            get { return "Transfer"; }
            set { return; }
        }

        /// <summary>
        /// A truck with number "12" and description "Flatbed" shows as "12 - Flatbed"; with no
        /// truck the text is empty.
        /// </summary>
        public string TruckNumber => Truck == null ? string.Empty : $"{Truck.TruckNumber} - {Truck.Description}";

        public override void Initialize()
        {
            base.Initialize();
            // The old object is removed before being replaced, so an unfilled workflow state no
            // longer counts against validation.
            mValidatables.Remove(WorkFlowState);
            WorkFlowState = new ValidatableObject<string>();
            ShowMenuIcon = true;
        }

        protected override void LoadScanData(Cylinder cylinder)
        {
            if (Truck != null)
                cylinder.TruckNumber = Truck.TruckNumber;
        }

        protected override void LoadTruck(Truck truck)
        {
            base.LoadTruck(truck);
            // Raised here because TruckNumber is computed from Truck.
            RaisePropertyChanged(() => TruckNumber);
        }
    }
}
