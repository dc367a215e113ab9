/*
 * Binds a select-list popup to its view model and gives the view model two delegates, one focusing
 * the new-item entry and one marking it valid, so view-model logic can drive that entry without
 * holding the view.
 */
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.ViewModels.Contracts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.MobileCore.UserInterface.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectListPopup : BasePopup
    {
        public SelectListPopup(CUEntryBehaviorType cUEntryBehaviorType, ISelectListPopupViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = viewModel;

            // Assigning the method group means the view model holds a reference to this popup
            // through the delegate.
            viewModel.FocusOnNewItemEntry = SetFocusOnNewItemEntry;
            viewModel.ResetNewItemEntryValidity = () =>
            {
                NewItemEntry.IsValid = true;
            };
            NewItemEntry.CUEntryBehaviorType = cUEntryBehaviorType;
        }

        #region Public Methods

        public void SetFocusOnNewItemEntry()
        {
            NewItemEntry.Focus();
        }

        public override void UnfocusFields()
        {
            NewItemEntry.Unfocus();
        }

        #endregion
    }
}
