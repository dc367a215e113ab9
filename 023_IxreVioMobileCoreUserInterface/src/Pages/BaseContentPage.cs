/*
 * Base for the app's content pages. It hides the navigation bar, gives the page to an IPageHelper
 * resolved from the IoC provider, and passes lifecycle events (appearing, disappearing, back
 * button, message registration) to the page's view model. OnAppearing sets the state manager's
 * current view model, runs the view model's appearing hooks, then queues
 * UserInterfaceReadyForInteraction on the main thread. Initialize passes the helper's Navigate to
 * the view model. Adding the first drawer subscribes to SizeChanged, which moves every drawer to
 * the page's height; ShowHideDrawer animates a drawer between 0 and that height.
 */
using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Interfaces.ThreadCoordinator;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.IocService.Contracts;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.MessengerService.Contracts;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Contracts;
using IxreVio.MobileCore.ViewModels.Contracts;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Pages
{
    public abstract class BaseContentPage : ContentPage, IPage
    {
        #region Internal Members

        /// <summary>
        /// Backing value for DeviceOrientationType. The getter reads it only through the virtual
        /// GetDeviceOrientationType, so a subclass override can return something other than what
        /// was set.
        /// </summary>
        private DeviceOrientationType       mDeviceOrientationType;
        /// <summary>
        /// Last page height seen by _OnPageSizeChanged. ShowHideDrawer treats a drawer whose
        /// TranslationY equals this value as hidden. It stays 0 until the first size change.
        /// </summary>
        private double                      mPageHeight;
        private Grid                        mDrawer;

        /// <summary>
        /// Each dependency is resolved on first access of its protected property, not when the page
        /// is built.
        /// </summary>
        readonly LazyDependency<IMessengerService>      mMessengerService           = new LazyDependency<IMessengerService>();
        readonly LazyDependency<IStateManager>          mStateManager               = new LazyDependency<IStateManager>();
        readonly LazyDependency<IThreadCoordinator>     mThreadCoordinator          = new LazyDependency<IThreadCoordinator>();

        #endregion

        #region Construction & Destruction

        protected BaseContentPage()
        {            
            BackgroundColor = AppColors.White;

            // Portrait is set only on phones; on other idioms the field keeps the enum's default
            // value.
            if(Device.Idiom == TargetIdiom.Phone)
            {
                DeviceOrientationType = DeviceOrientationType.Portrait;
            }

            // Don't have a visible NavigationBar
            NavigationPage.SetHasNavigationBar(this, false);

            // Create an instance of the required page helper and set
            //  its page so that helper can reference this instance.
            PageHelper = IocServiceProvider.Current.GetInstanceWithoutCaching<IPageHelper>();
            // The helper gets the page reference here, before Initialize, OnAppearing or
            // OnBackButtonPressed call into it.
            PageHelper.SetPage(this);
        }

        #endregion

        #region Public Properties & Events

        //---------------------------------------//        
        public abstract IPageViewModel ViewModel            { get; }

        //---------------------------------------//
        public virtual bool AttemptRotationToDeviceOrientation
        {
            get
            {                
                return false;
            }
        }

        //---------------------------------------//
        public DeviceOrientationType            DeviceOrientationType
        {
            get
            {
                // Goes through the virtual method, so a subclass can replace the value the setter
                // stored.
                return GetDeviceOrientationType();
            }

            set
            {
                mDeviceOrientationType = value;                
            }
        }

        //---------------------------------------//
        public Action                           Dispose                             { get; set; }

        //---------------------------------------//
        public virtual bool                     IsDetailPage
        {
            get
            {
                return false;
            }
        }

        //---------------------------------------//
        public IMessengerService                Messenger
        {
            get
            {
                return MessengerService;
            }
        }

        //---------------------------------------//
        public int                              NumberOfPreviousPageToRemoveOnAppearing     { get; set; }

        //---------------------------------------//
        public IPageHelper                      PageHelper                          { get; set; }

        //---------------------------------------//
        public DeviceOrientationType            PriorDeviceOrientationType          { get; set; }

        //---------------------------------------//
        INavigation                             IPage.Navigation
        {
            get
            {
                return base.Navigation;
            }
        }

        //---------------------------------------//
        public void                             Initialize()
        {
            ViewModel.SetNavigationAction(PageHelper.Navigate); // Set page's navigation action inside view model so that ViewModel can call Navigate method.
        }

        //---------------------------------------//
        public virtual void                     RegisterMessages()
        {
            ViewModel.RegisterMessages();
        }

        //---------------------------------------//
        public Page                             ToPage()
        {
            return this;
        }

        //---------------------------------------//
        public virtual void                     UnregisterMessages()
        {
            ViewModel.UnregisterMessages();
        }

        //---------------------------------------//
        public virtual void                     UserInterfaceReadyForInteraction()
        {
            ViewModel.OnUserInterfaceReadyForInteraction();
        }

        //---------------------------------------//
        void                                    _OnPageSizeChanged(object sender, EventArgs eventArgs)
        {
            // Cached so that ShowHideDrawer can compare against it and animate to it.
            mPageHeight         = Height;
            if(Drawers.HasData())
            {
                foreach (var drawer in Drawers)
                {
                    // Shifting a drawer down by the full page height puts it just below the
                    // visible area. For example, with Height 800 the drawer sits at TranslationY
                    // 800, and ShowHideDrawer later slides it up to 0. Every size change resets
                    // all drawers to this position, including drawers that are currently shown.
                    drawer.TranslationY = mPageHeight;
                    drawer.IsVisible    = true;
                }
            }
        }

        #endregion

        #region Accessors & Mutators

        //---------------------------------------//
        protected Grid                          Drawer
        {
            get
            {
                return mDrawer;
            }

            set
            {
                // Assigning null clears only this field; drawers added earlier stay in Drawers.
                mDrawer = value;
                if (mDrawer != null)
                {
                    AddDrawer(mDrawer);
                }
            }
        }

        //---------------------------------------//
        protected List<Grid>                    Drawers                             { get; private set; }

        //---------------------------------------//
        protected IMessengerService             MessengerService
        {
            get
            {
                return mMessengerService.Value;
            }
        }

        //---------------------------------------//
        protected IStateManager                 StateManager
        {
            get
            {
                return mStateManager.Value;
            }
        }

        //---------------------------------------//
        protected IThreadCoordinator            ThreadCoordinator
        {
            get
            {
                return mThreadCoordinator.Value;
            }
        }

        //---------------------------------------//
        protected void                          AddDrawer(Grid drawer)
        {
            // Register for page size changes to allow showing/hiding drawers
            if (Drawers is null)
            {
                // The SizeChanged handler is attached only when the list is first created, so it
                // is subscribed once no matter how many drawers are added.
                Drawers                 = new List<Grid>();
                this.SizeChanged        += _OnPageSizeChanged;
            }
            Drawers.Add(drawer);
        }

        //---------------------------------------//
        protected virtual DeviceOrientationType GetDeviceOrientationType()
        {
            return mDeviceOrientationType;            
        }

        #endregion

        #region Frameworks / Overrides

        protected override void                 OnAppearing()
        {
            // The helper receives the current count before it is reset below. Later appearances
            // pass 0 unless the property is set again.
            PageHelper.OnPageAppearing(NumberOfPreviousPageToRemoveOnAppearing);

            //If NumberOfPreviousPageToRemoveOnAppearing is set, this clears it back out afterwards.
            NumberOfPreviousPageToRemoveOnAppearing                             = 0;

            // Set state manager info
            StateManager.CurrentPageViewModel                                   = ViewModel;

            // Let page's view model know when page's async initial loading begins & ensures flag is cleared
            ViewModel.OnPageAppearing();
            ViewModel.ClearIsInitialPageAppearance();

            // The base call comes after the view model hooks. The readiness callback below is
            // queued rather than called, so it runs after OnAppearing returns.
            base.OnAppearing();

            // The page takes input once it is shown, i.e. after this appearance has been handled.
            ThreadCoordinator.BeginInvokeOnMainThread(UserInterfaceReadyForInteraction);
        }

        //---------------------------------------//
        protected override bool                 OnBackButtonPressed()
        {   
            bool        continueBackNavigation              = true;

            // The press goes to the platform default only when this is the root page and the view
            // model allows its back command. In every other case the view model is asked to
            // confirm and true is returned, which in Xamarin.Forms marks the press as handled and
            // stops default back navigation.
            if(PageHelper.IsRootPage() && ViewModel.CanBackCommandExecute())
            {
                continueBackNavigation                      = base.OnBackButtonPressed();
            }
            else
            {
                ViewModel.ConfirmBackNavigation();                
            }
            
            return continueBackNavigation;
        }

        //---------------------------------------//
        protected override void                 OnDisappearing()
        {
            // The view model is notified before the base disappearing logic runs.
            ViewModel.OnPageDisappearing();
            base.OnDisappearing();
        }

        #endregion

        #region Drawer Helpers

        //---------------------------------------//
        protected async void                    ShowHideDrawer()
        {
            // The parameterless form acts on the first drawer that was added.
            ShowHideDrawer(0);
        }

        //---------------------------------------//
        protected async void                    ShowHideDrawer(int drawerIndex)
        {
            // Drawers is null until AddDrawer has run, and the index must lie inside the list.
            Grid        drawer              = Drawers[drawerIndex];

            // Exact equality with the cached height decides the direction. A drawer parked below
            // the page slides up to 0 over 400 ms and then fades its first child in over 100 ms.
            // Any other position fades the child out first and then slides the drawer back down.
            if(drawer.TranslationY          == mPageHeight)
            {
                await drawer.TranslateTo(drawer.X, 0, 400, Easing.CubicOut);
                await drawer.Children[0].FadeTo(1, 100, Easing.CubicOut);
            }
            else
            {
                await drawer.Children[0].FadeTo(0, 100, Easing.SinOut);
                await drawer.TranslateTo(drawer.X, mPageHeight, 400, Easing.SinOut);                
            }
        }

        #endregion
    }

}
