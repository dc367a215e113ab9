/*
 * Sets up a bar whose grid and label come from its compiled XAML, pads the label sideways by the
 * icon size, and binds the bar to its own new view model, refreshed once on construction.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerCriteriaInformationBar : ContentView
    {

        #region Protected Properties

        /** ******************************************************************
         * Properties
         *******************************************************************/
        protected double DeviceIconSize => AppStyles.DeviceIconSize15;
        protected Grid MainCriteriaGrid { get; set; }
        protected Label MainCriteriaLabel { get; set; }

        #region Fields

        /** ******************************************************************
         * Fields
         *******************************************************************/
        protected readonly CustomerCriteriaInformationBarViewModel mViewModel;

        #endregion


        #endregion

        #region Constructors

        /** ******************************************************************
         * Constructors
         *******************************************************************/
        public CustomerCriteriaInformationBar()
        {
            // Must run first, because this call assigns the XAML-named elements CriteriaGrid and
            // CriteriaLabel that the next lines read.
            InitializeComponent();

            MainCriteriaGrid = CriteriaGrid;
            MainCriteriaLabel = CriteriaLabel;

            // Left and right margins equal the icon size, and top and bottom stay zero.
            var aMargin = DeviceIconSize;
            MainCriteriaLabel.Margin = new Thickness(aMargin, 0, aMargin, 0);

            mViewModel = new CustomerCriteriaInformationBarViewModel();
            BindingContext = mViewModel;

            // Runs with a null argument after BindingContext is set, so the bound controls reflect
            // whatever the refresh changes.
            mViewModel.Refresh(null);
        }

        #endregion
    }
}
