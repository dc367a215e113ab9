/*
 * Unpacks the navigation argument, builds a view model that shares the filter drawer's view model,
 * and binds both the drawer and the page to it.
 */
#pragma warning disable RECS0108 // Warns about static fields in generic types

using System;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using IxreVio.MobileCore.ViewModels.Contracts;
using Xamarin.Forms.Xaml;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.Tims.Views;
using IxreVio.MobileCore.UserInterface.Views;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RawDataPage : BaseContentPage
	{
		private readonly RawDataPageViewModel mViewModel;

		public RawDataPage(object data)
		{
			InitializeComponent();

			AddDrawer(PageFilterDrawer);
			// set height of the first drawer row to 10 at start
			PageFilterDrawer.RowDefinitions[0].Height = new GridLength(10);

			var navPassedInObject = data;
			var showSimpleTimeCard = false;

			// Navigation may pass a Tuple of payload and flag; any other object is used as the
			// payload as is, and the simple time card flag stays false.
			if (data is Tuple<object, bool> tuple)
			{
				navPassedInObject = tuple.Item1;
				showSimpleTimeCard = tuple.Item2;
			}

			mViewModel = new RawDataPageViewModel { FilterDrawerViewModel = PageFilterDrawer. ViewModel };
			mViewModel.Initialize(navPassedInObject, showSimpleTimeCard);
			// Lets the view model show or hide a drawer by index through the page.
			mViewModel.ShowHideDrawer = index => ShowHideDrawer(index);
			PageFilterDrawer.SetBindingContext();
			BindingContext = mViewModel;

		}

		public override IPageViewModel ViewModel 
		{
			get {return mViewModel;}
		}
	}
}
