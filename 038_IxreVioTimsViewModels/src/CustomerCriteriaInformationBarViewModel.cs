/*
 * Supplies the code and name shown in a bar for either the current transfer location or a
 * customer, and lets a tap show or hide the bar's content. Refresh chooses the source and swaps
 * the wrapped code/description view model on the main thread, then raises change notifications for
 * the three text properties. SetTapAction installs the callback the tap command runs and shows the
 * toggle, while Refresh hides the toggle again.
 */
namespace IxreVio.Tims.ViewModels
{
    using System;
    using IxreVio.MobileCore.ViewModels;
    using IxreVio.Tims.Models;

    public class CustomerCriteriaInformationBarViewModel : BaseViewModel
    {
        #region Dependencies    
        private bool mShowHide;
        private bool mShowToggle;
        private TimsRelayCommand mTappedCommand;
        /// <summary>
        /// Optional callback run after each tap, installed by SetTapAction.
        /// </summary>
        private Action mTapAction;
        /// <summary>
        /// Source of the code and description; it stays null until a Refresh runs its main-thread
        /// step, and the text properties return empty strings while it is null.
        /// </summary>
        private ICodeDescriptionViewModel mViewModel;
        #endregion

        #region Binding Properties    
        public string CustomerCode
        {
            get
            {
                if (mViewModel == null)
                {
                    return string.Empty;
                }

                return mViewModel.Code;
            }
        }

        public string CustomerName
        {
            get
            {
                if (mViewModel == null)
                {
                    return string.Empty;
                }

                return mViewModel.Description;
            }
        }

        public string FormattedCustomerCodeAndName
        {
            get
            {
                if (mViewModel == null)
                {
                    return string.Empty;
                }

                return CustomerCode + " - " + CustomerName;
            }
        }

        /// <summary>
        /// Checks the global current customer directly, not the customer shown in the bar.
        /// </summary>
        public bool IsCustomerValid => CurrentCustomer.Instance != null;

        public bool ShowHide
        {
            get => mShowHide;
            set => Set(nameof(ShowHide), ref mShowHide, value);
        }

        public bool ShowToggle
        {
            get => mShowToggle;
            set => Set(nameof(ShowToggle), ref mShowToggle, value);
        }

        /// <summary>
        /// Created on first access and reused; each tap flips ShowHide before running the tap
        /// action, so the action sees the new state.
        /// </summary>
        public TimsRelayCommand TappedCommand => 
            mTappedCommand ??
            (mTappedCommand = new TimsRelayCommand(
                () =>
                {
                    ShowHide = !ShowHide;
                    mTapAction?.Invoke();
                }));
        #endregion

        #region Public Functions
        /// <summary>
        /// ShowToggle is cleared first, so SetTapAction must come after Refresh for the toggle to
        /// stay visible. A null argument falls back to the current customer. If both the customer
        /// and the transfer location are null, the wrapped view model and the text are left
        /// unchanged.
        /// </summary>
        public void Refresh(Customer customer)
        {
            ShowToggle = false;
            var tempCustomer = customer ?? CurrentCustomer.Instance;
            if (tempCustomer != null || CurrentTransferLocation.Instance != null)
            {
                // The swap is queued on the main thread, so reading CustomerCode right after
                // Refresh can still return the earlier value.
                ThreadCoordinator.BeginInvokeOnMainThread(() =>
                {
                    // A current transfer location wins over any customer, including one passed in.
                    if (CurrentTransferLocation.Instance != null)
                    {
                        mViewModel = new LocationViewModel(CurrentTransferLocation.Instance);
                    }
                    else
                    {
                        mViewModel = new CustomerViewModel(tempCustomer);
                    }

                    RaisePropertyChanged(() => CustomerCode);
                    RaisePropertyChanged(() => CustomerName);
                    RaisePropertyChanged(() => FormattedCustomerCodeAndName);
                });
            }
        }

        /// <summary>
        /// Replaces any earlier callback rather than adding to it.
        /// </summary>
        public void SetTapAction(Action tapAction)
        {
            mTapAction = tapAction;
            ShowToggle = true;
        }
        #endregion
    }
}
