/*
 * Shows a list page whose constructor creates its view model, initializes it from the data passed
 * in, and binds it as the page's binding context; the same instance is returned through ViewModel.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using System.Collections.Generic;

namespace IxreVio.Tims.Pages
{
    public partial class BinLocationListPage : BaseContentPage
    {
        private readonly BinLocationListPageViewModel mViewModel;

        /// <summary>Parameterless constructor</summary>
        public BinLocationListPage() : this(null)
        {
        }

        /// <summary>
        /// Main constructor - creates its standard view model.
        /// </summary>
        public BinLocationListPage(object data)
        {
            InitializeComponent();

            mViewModel = new BinLocationListPageViewModel();
            // Data must be null, as from the parameterless constructor, or a Tuple<List<string>,
            // string>; any other type throws InvalidCastException here.
            mViewModel.Initialize((System.Tuple<List<string>, string>)data);
            BindingContext = mViewModel;
        }

        /// <summary>
        /// View model accessor.
        /// </summary>
        public override IPageViewModel ViewModel
        {
            get
            {
                return mViewModel;
            }
        }
    }
}
