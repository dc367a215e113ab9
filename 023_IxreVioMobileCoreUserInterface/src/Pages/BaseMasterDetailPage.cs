/*
 * Serves as the base for master-detail pages that hand navigation and lifecycle work to a page
 * helper and a view model. The constructor resolves a fresh IPageHelper from the IoC provider and
 * binds it to this page. Initialize then gives the view model the helper's Navigate action and
 * passes the same helper to the Detail page, which is treated as a child IPage. Appearing,
 * disappearing and message registration go to the view model first and then to the child.
 * Initialize needs Detail to be set, because the child is read from it.
 */
using System;

using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.MessengerService.Contracts;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Contracts;
using IxreVio.MobileCore.ViewModels.Contracts;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using MasterDetailPage = Xamarin.Forms.MasterDetailPage;
using NavigationPage = Xamarin.Forms.NavigationPage;
using Page = Xamarin.Forms.Page;

namespace IxreVio.MobileCore.UserInterface.Pages
{
    public abstract class BaseMasterDetailPage : MasterDetailPage, IPage
    {
        #region Fields

        /// <summary>
        /// Resolved lazily, so the messenger is fetched only on first access through Messenger or
        /// MessengerService.
        /// </summary>
        private readonly LazyDependency<IMessengerService> mMessengerService = new LazyDependency<IMessengerService>();

        #endregion Fields

        #region Constructors

        protected BaseMasterDetailPage()
        {
            ((Xamarin.Forms.FlyoutPage)this).On<Xamarin.Forms.PlatformConfiguration.iOS>().SetApplyShadow(true);
            NavigationPage.SetHasNavigationBar(this, false);

            // Subclasses react to the drawer opening or closing by overriding
            // HandleIsPresentedChanged, which does nothing here.
            IsPresentedChanged += HandleIsPresentedChanged;

            PageHelper = IocServiceProvider.Current.GetInstanceWithoutCaching<IPageHelper>();
            PageHelper.SetPage(this);

            BackgroundColor = AppColors.White;
        }

        #endregion Constructors

        #region Properties

        INavigation IPage.Navigation => Navigation;
        /// <summary>
        /// Casts Detail on each read, so a Detail that is not an IPage throws InvalidCastException.
        /// </summary>
        public IPage ChildPage => (IPage)Detail;

        public virtual bool IsDetailPage => false;

        public bool IsLoading { get; set; }

        public IMessengerService Messenger => MessengerService;

        /// <summary>
        /// Number of page to remvoe on appearing, set to 0 once page appears.
        /// Needed only when pages are removed from stack and user returns back
        /// </summary>
        public int NumberOfPreviousPageToRemoveOnAppearing { get; set; }
        public IPageHelper PageHelper { get; set; }
        protected IMessengerService MessengerService => mMessengerService.Value;

        public abstract IPageViewModel ViewModel { get; }

        #endregion Properties

        #region Private Methods

        protected virtual async void HandleIsPresentedChanged(object sender, EventArgs args)
        {
        }

        protected void InitializeChild()
        {
            // The child gets this page's helper before its own Initialize runs, so both pages
            // navigate through one helper.
            ChildPage.PageHelper = PageHelper;
            ChildPage.Initialize();
        }

        protected override void OnAppearing()
        {
            PageHelper.OnPageAppearing(NumberOfPreviousPageToRemoveOnAppearing);
            // Reset so pending removals are requested only on the first appearance after the count
            // is set; with 2, two pages are removed once, and later appearances pass 0.
            NumberOfPreviousPageToRemoveOnAppearing = 0;
            ViewModel.OnPageAppearing();
            ViewModel.ClearIsInitialPageAppearance();
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            ViewModel.OnPageDisappearing();
            base.OnDisappearing();
        }
        #endregion Private Methods

        #region Public Methods

        public void Initialize()
        {
            ViewModel.SetNavigationAction(PageHelper.Navigate);
            InitializeChild();
        }

        public virtual void RegisterMessages()
        {
            ViewModel.RegisterMessages();
            ChildPage.RegisterMessages();
        }

        public override bool ShouldShowToolbarButton()
        {
            return false;
        }
        public virtual void UnregisterMessages()
        {
            ViewModel.UnregisterMessages();
            ChildPage.UnregisterMessages();
        }

        public Page ToPage()
        {
            return this;
        }

        #endregion Public Methods
    }
}
