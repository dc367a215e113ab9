/*
 * Builds a page whose view model wraps a passed-in list of auto-select overrides, binds to it and
 * exposes it through the base page's ViewModel property.
 */
using System.Collections.Generic;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using Xamarin.Forms;
using IxreVio.MobileCore.SvgImageService;

namespace IxreVio.MobileCore.UserInterface.Pages
{
	public partial class AutoSelectOverridesPage : BaseContentPage
	{
		private readonly AutoSelectOverridePageViewModel mViewModel;

	    public AutoSelectOverridesPage(object data)
		{
			InitializeComponent();
            // Data that isn't a List<AutoSelectOverride> throws InvalidCastException here; null
            // passes through.
            mViewModel = new AutoSelectOverridePageViewModel((List<AutoSelectOverride>)data);
            BindingContext = mViewModel;
		}

        public override IPageViewModel ViewModel => mViewModel;
    }
}
