/*
 * Hosts a XAML note-template page that creates its own view model in the constructor, initializes
 * it and makes it the binding context. The same instance is then exposed through the overridden
 * ViewModel property.
 */
namespace IxreVio.Tims.Pages
{
    using IxreVio.Tims.ViewModels;
    using IxreVio.MobileCore.UserInterface.Common;
    using IxreVio.MobileCore.UserInterface.Pages;
    using IxreVio.MobileCore.ViewModels;
    using IxreVio.MobileCore.ViewModels.Contracts;
    using IxreVio.MobileCore.ViewModels.Note;
    using IxreVio.MobileCore.UserInterface.Views;
    using IxreVio.Tims.Views;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class NoteTemplatePage : BaseContentPage
    {
        #region Fields

        /// <summary>
        /// Created once per page and never replaced, so bindings and ViewModel callers share one
        /// instance.
        /// </summary>
        private readonly NoteTemplatePageViewModel mViewModel;

        #endregion

        #region Constructors and Destructors

        public NoteTemplatePage()
        {
            this.InitializeComponent();

            this.mViewModel = new NoteTemplatePageViewModel();
            // Runs before the BindingContext assignment, so bindings attach to an already
            // initialized model.
            this.mViewModel.Initialize();

            this.BindingContext = this.mViewModel;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The view model for this view.
        /// </summary>
        public override IPageViewModel ViewModel
        {
            get
            {
                // Hands out the field itself as IPageViewModel, not a new copy.
                return this.mViewModel;
            }
        }

        #endregion
    }
}
