/*
 * Sets up a task editing page whose view model is built from the constructor's data and used as
 * the binding context, and refreshes a customer information bar with that view model's customer.
 * Focus changes in the comment editor set IsKeyboardUp, which controls the done label on every
 * platform except iOS.
 */
#region

using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;

#endregion

namespace IxreVio.Tims.Pages
{
    public partial class TaskEditPage : BaseContentPage
    {
        public override IPageViewModel ViewModel
        {
            get { return mViewModel; }
        }

        protected CustomerCriteriaInformationBarViewModel CustomerCriteriaInformationBarViewModel
        {
            get { return mCustomerCriteriaInformationBarViewModel.Value; }
        }


        #region Constructors

        public TaskEditPage(object data)
        {
            InitializeComponent();
            // On iOS the label is always hidden, and elsewhere it binds to IsKeyboardUp through
            // the page's binding context.
            if (Device.RuntimePlatform == "iOS")
                DoneLabel.IsVisible = false;
            else
                DoneLabel.SetBinding(IsVisibleProperty, "IsKeyboardUp");
            mViewModel = new TaskEditPageViewModel();
            mViewModel.Initialize(data);
            CustomerCriteriaInformationBarViewModel.Refresh(mViewModel.GetCustomer());
            // The binding context is assigned last, after the view model is initialized.
            BindingContext = mViewModel;
        }

        #endregion

        #region Event Handling

        private void _OnCommentEditorFocused(object sender, FocusEventArgs focusEventArgs)
        {
            // Gaining focus sets the flag to true and losing focus sets it to false.
            mViewModel.IsKeyboardUp = focusEventArgs.IsFocused;
        }


        #endregion

        #region Properties

        private readonly TaskEditPageViewModel mViewModel;

        private readonly LazyDependency<CustomerCriteriaInformationBarViewModel>
            mCustomerCriteriaInformationBarViewModel =
                new LazyDependency<CustomerCriteriaInformationBarViewModel>();

        #endregion
    }
}
