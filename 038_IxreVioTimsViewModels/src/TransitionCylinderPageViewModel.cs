/*
 * Sets up the transition page with a fixed title and location prompt, a menu icon shown after base
 * initialization, and a cancel command guarded against repeated firing.
 */
using IxreVio.MobileCore.Core;
using IxreVio.Tims.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels;

namespace IxreVio.Tims.ViewModels
{
	public class TransitionCylinderPageViewModel : BaseTransferTransitionRequalifyPageViewModel
    {
        TimsRelayCommand mCancelCommand;
        /// <summary>
        /// Created on first access and reused after that. The lock key is built from the command's
        /// own name, and the action is unlocked only when this call acquired the lock.
        /// </summary>
        public override TimsRelayCommand CancelCommand => mCancelCommand ?? (mCancelCommand = new TimsRelayCommand(() =>
        {
            // ensure locking so multiple events aren't fired
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mCancelCommand.Name)))
            {
                Cancel();

                ActionLockCoordinator.UnlockAction(BuildActionUri(mCancelCommand.Name));
            }
        }));

        public override string LocationPrompt => "TRANSITION TO LOCATION";

		public override string PageTitle
		{
			get { return "Transition"; }
			// Assignments are ignored, so the title stays "Transition".
			set { }
		}

	    public override void Initialize()
	    {
	        // Base initialization runs first, so ShowMenuIcon is set after it.
	        base.Initialize();

	        ShowMenuIcon = true;
	    }
	}
}
