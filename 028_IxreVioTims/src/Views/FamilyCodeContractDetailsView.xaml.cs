/*
 * Code-behind for a Xamarin.Forms XAML view compiled at build time, adding no logic beyond loading
 * its markup.
 */
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FamilyCodeContractDetailsView
    {
        //---------------------------------------------------------------------------------------------
        #region Methods

        //-----------------------------------------------------------------------------
        public FamilyCodeContractDetailsView()
        {
            // Builds the controls declared in the XAML; without this call the view stays empty.
            InitializeComponent();
        }

        #endregion
    }
}
