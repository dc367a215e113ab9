/*
 * Supplies the app-specific parts of the shared registration page: its image file names, a
 * navigation request that makes LoginPage the new root with a standard-workflow login reason, and
 * a debounced keyboard callback. Each change of IsKeyboardVisible cancels the pending delay and
 * starts a new 0.25-second one, so KeyboardVisibleAction runs only once the visibility has stayed
 * unchanged for that long.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels;

namespace IxreVio.Tims.ViewModels
{
    public class RegistrationPageViewModel : BaseRegistrationPageViewModel
    {
        /// <summary>
        /// Source for the single pending keyboard delay. It is replaced on every visibility change.
        /// </summary>
        private CancellationTokenSource mFilterCancellationTokenSource = new CancellationTokenSource();

        public RegistrationPageViewModel(string errorMessage) : base(errorMessage)
        {
        }

        public override string ImageFilename => "TimsAssistant.png";
        public override string ImageFilenameSmall => "TimsAssistantSmall.png";

        public override bool IsKeyboardVisible
        {
            get => base.IsKeyboardVisible;
            set
            {
                base.IsKeyboardVisible = value;

                //Canceling the token source causes the OperationCanceledExection to be thrown in the task
                mFilterCancellationTokenSource.Cancel();
                //We must create a new token source so we can cancel this later if we need to
                mFilterCancellationTokenSource = new CancellationTokenSource();

                // The continuation runs only when the delay completes without being cancelled, and
                // it calls whatever KeyboardVisibleAction holds at that moment.
                Task.Delay(TimeSpan.FromSeconds(.25), mFilterCancellationTokenSource.Token)
                    .ContinueWith(task => KeyboardVisibleAction(),
                        TaskContinuationOptions.OnlyOnRanToCompletion);
            }
        }

        public Action KeyboardVisibleAction { get; set; }

        protected override NavigationRequest GetSuccesfullNavigationRequest()
        {
            return new NavigationRequest
            {
                Action = NavigationAction.ForwardAndMakeRoot,
                Destination = DestinationMappings.LoginPage,
                Data = LoginReasonType.StandardWorkflow
            };
        }
    }
}
