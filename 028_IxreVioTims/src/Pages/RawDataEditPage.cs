/*
 * Builds a Xamarin.Forms edit page for one raw data item: it fills a view model from the passed
 * object, switches the entry to numeric input for integer or decimal data, then binds the page to
 * that model.
 */
using System;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RawDataEditPage : BaseContentPage
    {
        readonly RawDataEditPageViewModel mViewModel;

        public RawDataEditPage(object data)
        {
            InitializeComponent();

            mViewModel = new RawDataEditPageViewModel();
            // The cast throws if data is not a RawDataModel.
            mViewModel.Initialize((RawDataModel)data);

            if (mViewModel.IsIntegerType || mViewModel.IsDecimalType)
            {
                DataEntry.CUEntryBehaviorType = MobileCore.Models.Enums.CUEntryBehaviorType.Numeric;

                // Integers allow no decimal places, while decimals keep the entry's own setting.
                if (mViewModel.IsIntegerType)
                    DataEntry.DecimalPlaces = 0;
            }


            BindingContext = mViewModel;
        }

        public override IxreVio.MobileCore.ViewModels.Contracts.IPageViewModel ViewModel { get { return mViewModel; } }

    }
}
