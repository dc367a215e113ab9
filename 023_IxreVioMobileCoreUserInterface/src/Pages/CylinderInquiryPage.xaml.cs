/*
 * Shows a cylinder inquiry screen whose view model is built from the constructor argument and
 * serves as both binding context and the page's exposed view model.
 */
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using Xamarin.Forms.Xaml;

namespace IxreVio.MobileCore.UserInterface.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CylinderInquiryPage : BaseContentPage
    {
	    private readonly CylinderInquiryPageViewModel mViewModel;

        public CylinderInquiryPage (object data)
		{
			InitializeComponent ();
            // A non-null argument that is not a Core.Cylinder throws InvalidCastException here.
            mViewModel = new CylinderInquiryPageViewModel((Core.Cylinder)data);

            BindingContext = mViewModel;
		}

        public override IPageViewModel ViewModel => mViewModel;
    }
}
