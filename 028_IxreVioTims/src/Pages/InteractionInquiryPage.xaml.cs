/*
 * Builds a compiled XAML page whose view model is created from the navigation data and bound, so
 * the bindings and the ViewModel property share one instance.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InteractionInquiryPage : BaseContentPage
	{
		public override IPageViewModel ViewModel
		{
			get { return mViewModel;  }
		}

		private readonly InteractionInquiryPageViewModel mViewModel;

		public InteractionInquiryPage(object data)
        {
            InitializeComponent();
            mViewModel = new InteractionInquiryPageViewModel();
            // The cast throws InvalidCastException unless data is an InteractionHistoryViewModel;
            // null passes through as null.
            mViewModel.Initialize((InteractionHistoryViewModel)data);
            BindingContext = mViewModel;
        }
	}
}
