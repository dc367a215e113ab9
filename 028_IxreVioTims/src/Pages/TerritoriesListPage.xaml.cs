/*
 * Builds its own view model, seeds it from navigation data and binds it; the parameterless
 * constructor sends null through the same path.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Pages
{
    public partial class TerritoriesListPage : BaseContentPage
    {
        private readonly TerritoriesListPageViewModel mViewModel;

        public TerritoriesListPage() : this(null)
        {

        }

        public TerritoriesListPage(object data)
        {
            InitializeComponent();

            mViewModel = new TerritoriesListPageViewModel();

            #region NavigationData
            // A null argument casts to null, but data of any other type throws
            // InvalidCastException here.
            mViewModel.Initialize((TerritoryViewModel)data);
            #endregion NavigationData

            this.BindingContext = mViewModel;
        }


        /// <summary>
        /// Exposes the same instance used as BindingContext.
        /// </summary>
        public override IPageViewModel ViewModel => mViewModel;
    }
}
