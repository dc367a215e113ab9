/*
 * Hosts the app's flyout shell, whose detail page is swapped according to the application mode.
 * The master is bound to MasterDetailPageViewModel. Mode changes arrive through the view model's
 * ChangeModeAction or through a ChangeModeMessage, and both end in _SetDetailPage, which disposes
 * the old detail and builds and wires the page for the mode. It also records the mode and submode,
 * so a repeated request for the same pair does nothing. The mode is mirrored in ILocalSettings,
 * and the flyout's open state is kept in step with the view model's IsPresented.
 */
using System;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;
using IxreVio.Tims.ViewModels;
using IxreVio.Tims.Views;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterDetailPage : BaseMasterDetailPage
    {
        /// <summary>
        /// Serves as the binding context of both this page and the master, and carries the
        /// mode-change and show-menu callbacks.
        /// </summary>
        readonly MasterDetailPageViewModel mViewModel;

        /// <summary>
        /// Resolved on first use through the LocalSettings property.
        /// </summary>
        readonly private LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();

        /// <summary>
        /// Mode of the detail page last built by _SetDetailPage; together with mCurrentSubModeType
        /// it forms the guard that skips rebuilding.
        /// </summary>
        private ApplicationModeType mCurrentModeType;

        private ApplicationSubModeType mCurrentSubModeType;

        /// <summary>
        /// Cylinder from the latest ChangeModeMessage that carried one; it is kept when later
        /// messages have none and is handed to the attach-tags and verify-change pages.
        /// </summary>
        private Cylinder mCylinder;

        /// <summary>
        /// Passing null starts the shell on the menu page.
        /// </summary>
        public MasterDetailPage() : this(null) { }

        public MasterDetailPage(object data)
        {
            InitializeComponent();

            mViewModel = new MasterDetailPageViewModel
            {
                ChangeModeAction = _ChangeMode,
                ShowMenu = _ShowMenu
            };

            // The cast requires data to be a MasterDetailPageModel or null; any other type throws
            // InvalidCastException.
            var pageData = (MasterDetailPageModel)data;
            if (pageData == null)
            {
                // The menu page is set directly here, bypassing _SetDetailPage, so
                // mCurrentSubModeType keeps its default value.
                mCurrentModeType = ApplicationModeType.Menu;
                LocalSettings.ApplicationModeType = ApplicationModeType.Menu;
                _SetDetailToMenuPage();
            }
            else
            {
                LocalSettings.ApplicationModeType = pageData.ApplicationModeType;
                // BindingContext is assigned only later in this constructor, so _SetDetailPage
                // skips child initialization and message registration here.
                _SetDetailPage(pageData.ApplicationModeType);
            }

            //Set user interface after setting pages

            if (MenuUserInterface.FlyOutGrid != null)
            {
                MainContent.Content = MenuUserInterface.FlyOutGrid;
            }

            // Page BindingContext must be set last for parent page bindings to work
            BindingContext = mViewModel;
            Master.BindingContext = mViewModel;
            // Keeps the flyout's IsPresented bound to the view model's IsPresented property.
            this.SetBinding(IsPresentedProperty, "IsPresented");
        }

        public override IPageViewModel ViewModel
        {
            get
            {
                return mViewModel;
            }
        }

        public override void RegisterMessages()
        {
            Messenger.Register<ChangeModeMessage>(this, async message =>
            {
                // The cylinder is stored before the detail is rebuilt, so pages created in
                // _SetDetailPage receive it; when ResetDetailPage is false, only this update
                // happens.
                if (message.Cylinder != null)
                {
                    mCylinder = message.Cylinder;
                }
                if (message.ResetDetailPage)
                {
                    _SetDetailPage(message.Mode);
                    // After a detail swap the flyout is closed so the new page is visible.
                    if (IsPresented)
                    {
                        IsPresented = false;
                    }
                }
            });

            base.RegisterMessages();
        }

        public override void UnregisterMessages()
        {
            base.UnregisterMessages();
            // Unregisters the base messages first, then this page's own ChangeModeMessage handler.
            Messenger.Unregister<ChangeModeMessage>(this);
        }

        void _ChangeMode(ApplicationModeType newMode)
        {
            var modeType = newMode;
            LocalSettings.ApplicationModeType = modeType;
            mViewModel.UnlockActions();

            // Order history does not replace the detail page; it only opens the flyout.
            // HandleIsPresentedChanged later resets the stored mode to Menu when the flyout
            // closes.
            if (modeType == ApplicationModeType.OrderHistory)
            {
                IsPresented = true;
                return;
            }

            _SetDetailPage(modeType);
            IsPresented = false;
        }

        /// <summary>
        /// The casts assume the page is a BaseContentPage whose view model is a BasePageViewModel;
        /// otherwise InvalidCastException is thrown.
        /// </summary>
        void _SetDetailPage(BaseDetailPage page)
        {
            ((BasePageViewModel)((BaseContentPage)page).ViewModel).ShowMenu = _ShowMenu;

            Detail = page;
        }

        void _SetDetailPage(ApplicationModeType modeType)
        {
            if(mViewModel.AppMode != modeType)
            {
                mViewModel.AppMode = modeType;
            }
 
            // Example: a request for Cylinders with the same submode returns without rebuilding,
            // while FillCylinders after the submode changes from tagged to untagged rebuilds even
            // though the mode is unchanged.
            if (mCurrentModeType != modeType || mCurrentSubModeType != LocalSettings.ApplicationSubModeType)
            {
                AppColors.NavigationBarColorOverride = MenuUserInterface.ResolveApplicationModeColor(modeType);
                (Detail as BaseContentPage)?.Dispose?.Invoke();

                // Cleared so that only the QuickOrder case exposes a quick order view model to the
                // master.
                mViewModel.QuickOrderPageViewModel = null;

                LocalSettings.ApplicationModeType = modeType;
                // A mode without a case leaves Detail unchanged, but the mode and submode are
                // still recorded below.
                switch (modeType)
                {
                case ApplicationModeType.Menu:
                    _SetDetailToMenuPage();
                    break;
                case ApplicationModeType.AttachTags:
                    _SetDetailPage(new ScanTagIdPageAttachTags());
                    break;
                case ApplicationModeType.AttachTagsDetailPage:
                    _SetDetailPage(new AttachTagsDetailPage(mCylinder));
                    break;
                case ApplicationModeType.Customers:
                    _SetDetailPage(new Pages.CustomerMasterDetailPages.CustomersPage());
                    break;
                case ApplicationModeType.Inventory:
                    _SetDetailPage(new InventoryPage(false));
                    break;
                case ApplicationModeType.Contacts:
                    _SetDetailPage(new MyContactsPage());
                    break;
                case ApplicationModeType.Tasks:
                    _SetDetailPage(new MyTasksPage());
                    break;
                case ApplicationModeType.Prospects:
                    _SetDetailPage(new ProspectsPage());
                    break;
                case ApplicationModeType.PhysicalInventory:
                    _SetDetailPage(new PhysicalInventoryCountFilesPage());
                    break;
                case ApplicationModeType.QuickOrder:
                    var page = new QuickOrderPage();
                    _SetDetailPage(page);
                    // Exposes the quick order page's view model to the master, then raises change
                    // notifications for the search option properties that depend on it.
                    mViewModel.QuickOrderPageViewModel = page.mViewModel;
                    mViewModel.RaiseSearchOptionProperties();
                    break;
                case ApplicationModeType.Cylinders:
                    _SetDetailPage(new CylindersPage());
                    break;
                case ApplicationModeType.Transfers:
                    _SetDetailPage(new TransferLocationsPage());
                    break;
                case ApplicationModeType.Trucks:
                    _SetDetailPage(new TrucksPage());
                    break;
                case ApplicationModeType.VerifyChangeTags:
                    _SetDetailPage(new ScanTagIdPageVerifyChange());
                    break;
                case ApplicationModeType.VerifyChangeDetailPage:
                    _SetDetailPage(new VerifyChangeCylindersPage(mCylinder));
                    break;
                case ApplicationModeType.VerifyChangeDisplayPage:
                    _SetDetailPage(new VerifyChangeDisplayPage(mCylinder));
                    break;
                case ApplicationModeType.TransitionCylinders:
                case ApplicationModeType.TransferCylinders:
                case ApplicationModeType.RequalifyCylinders:
                    _SetDetailPage(new TransferTransitionRequalifyCylindersPage());
                    break;
                case ApplicationModeType.FillCylinders:
                    // Fill and receiving modes choose the tagged or untagged page from the stored
                    // submode, which is why the submode is part of the rebuild guard.
                    if(LocalSettings.ApplicationSubModeType == ApplicationSubModeType.FillCylindersTagged)
                    {
                        _SetDetailPage(new FillCylindersPage());
                    } else { 
                        _SetDetailPage(new FillCylindersPageUntagged());
                    }
                    break;
                case ApplicationModeType.ReceivingFromVendor:
                    if (LocalSettings.ApplicationSubModeType == ApplicationSubModeType.ReceivingFromVendorTagged)
                    {
                        _SetDetailPage(new ReceiveFromVendorPage());
                    } else {
                        _SetDetailPage(new ReceiveFromVendorPageUntagged());
                    }
                    
                    break;
                case ApplicationModeType.ShipToVendor:
                    _SetDetailPage(new ShipToVendorPage());
                    break;
                }

                if (BindingContext != null)
                {
                    // Only after construction has set BindingContext does the new child get
                    // initialized and its messages registered.
                    InitializeChild();
                    ChildPage.RegisterMessages();
                }

                ((BaseContentPage)Detail).Content.Opacity = 1;

                // Recorded after the page is built, so the next call with the same pair is
                // skipped.
                mCurrentModeType = modeType;
                mCurrentSubModeType =  LocalSettings.ApplicationSubModeType;
                MasterGrid.BackgroundColor = AppColors.NavigationBarColor;
            }
        }

        /// <summary>
        /// The menu page is wired back to _ChangeMode, so mode selections made on it return through
        /// this shell.
        /// </summary>
        void _SetDetailToMenuPage()
        {
            var menuPage = new MenuPage();
            ((MenuPageViewModel)menuPage.ViewModel).ChangeModeAction = _ChangeMode;
            ((BasePageViewModel)menuPage.ViewModel).ShowMenu = _ShowMenu;

            Detail = menuPage;
        }

        void _ShowMenu()
        {
            // Toggles the flyout, then unlocks the view model's actions, as _ChangeMode also does.
            IsPresented = !IsPresented;
            mViewModel.UnlockActions();
        }

        protected ILocalSettings LocalSettings
        {
            get { return mLocalSettings.Value; }
        }

        /// <summary>
        /// The view model still holds the previous state here. Example: in OrderHistory with the
        /// flyout open (true) and then closed (IsPresented false), the mode resets to Menu before
        /// the view model is updated to false.
        /// </summary>
        protected override async void HandleIsPresentedChanged(object sender, EventArgs args)
        {
            if (LocalSettings.ApplicationModeType == ApplicationModeType.OrderHistory
            && mViewModel.IsPresented && !IsPresented)
            {
                LocalSettings.ApplicationModeType = ApplicationModeType.Menu;
            }
            mViewModel.IsPresented = IsPresented;
        }
    }
}
