/*
 * Turns navigation requests into Xamarin.Forms navigation on the page given to SetPage. Navigate
 * chooses a push, a pop, a root replacement or the login page from the request's action. Each of
 * these queues its work on the main thread through the thread coordinator, so Navigate returns
 * before navigation ends. Before moving, each path saves data from the current view model, and
 * from a master-detail child's, and then unregisters the current page's messages. SetPage must
 * come first, since every other member reads Page.
 */
using System;
using System.Threading.Tasks;
using IxreVio.MobileCore.Interfaces.ThreadCoordinator;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.UserInterface.Contracts;
using IxreVio.MobileCore.ViewModels.Contracts;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Pages
{
    public class PageHelper : IPageHelper
    {
        private readonly LazyDependency<IDestinationResolver> mDestinationResolver = new LazyDependency<IDestinationResolver>();

        private readonly LazyDependency<IThreadCoordinator> mThreadCoordinator = new LazyDependency<IThreadCoordinator>();

        protected IDestinationResolver DestinationResolver => mDestinationResolver.Value;

        protected IPage Page { get; set; }

        protected IThreadCoordinator ThreadCoordinator => mThreadCoordinator.Value;

        public bool IsRootPage()
        {
            // True only when Page sits at index 0, the bottom of its navigation stack.
            return Page.Navigation.NavigationStack[0] == Page;
        }

        public virtual void Navigate(NavigationRequest navigationRequest)
        {
            switch (navigationRequest.Action)
            {
                case NavigationAction.ForwardAndRemoveFromStack:
                    // Here 0 becomes 1, so at least the page that made the request is dropped
                    // once the new page appears.
                    var num = navigationRequest.NumberOfPagesToRemove == 0 ? 1 : navigationRequest.NumberOfPagesToRemove;
                    this.PushAsync(navigationRequest.Destination, navigationRequest.Data, num, true);
                    return;
                case NavigationAction.Forward:
                    this.PushAsync(navigationRequest.Destination, navigationRequest.Data, 0, true);
                    return;
                case NavigationAction.Back:
                    this.PopAsync(navigationRequest.Data, true);
                    return;
                case NavigationAction.ForwardAndMakeRoot:
                    this.PushToRoot(navigationRequest.Destination, navigationRequest.Data);
                    return;
                case NavigationAction.ForwardToLogin:
                    // The session's authorization was refused: the login page asks for it again.
                    this.PushAsync(DestinationMappings.LoginPage, LoginReasonType.NotAuthorized, 0, true);
                    return;
            }

            // Reached only for an action that no case handles, since every case returns.
            throw new Exception("Invalid navigation action: " + navigationRequest.Action);
        }

        public void OnPageAppearing(int numberOfPreviousPagesToRemove = 0)
        {
            // A count of zero or less leaves the stack as it is.
            if (numberOfPreviousPagesToRemove <= 0)
                return;
            for (var i = 0; i < numberOfPreviousPagesToRemove; i++)
            { 
                // Index Count - 2 is the page just below the one appearing, and each pass goes i
                // places deeper. With C appearing on top of [A, B, C], the first pass targets 3 -
                // 2 = 1, which is B.
                RemovePage(Page.Navigation.NavigationStack[Page.Navigation.NavigationStack.Count - (2 + i)]);
            }
        }

        public void SetPage(IPage page)
        {
            Page = page;
        }

        protected void PopAsync(object data, bool animated = true)
        {
            ThreadCoordinator.BeginInvokeOnMainThread(async () =>
            {
                await _PreparePageForNavigation();

                // The page below gets the data before the pop, so it shows refreshed content when
                // revealed.
                var prePage = (IPage)Page.Navigation.NavigationStack[Page.Navigation.NavigationStack.Count - 2];
                prePage.ViewModel.Refresh(data);

                if (prePage is BaseMasterDetailPage masterDetailPage)
                {
                    // A master-detail page passes the same data to its child's view model as well.
                    masterDetailPage.ChildPage.ViewModel.Refresh(data);
                }

                // This page becomes the active one again, so it listens to messages once more.
                prePage.RegisterMessages();

                await Page.Navigation.PopAsync(animated);
            });
        }

        protected void PushAsync(DestinationMappings destination, object data, int numberOfPagesToRemove, bool animated = true)
        {
            ThreadCoordinator.BeginInvokeOnMainThread(async () =>
            {
                await _PreparePageForNavigation();

                var page = DestinationResolver.ResolveDestination(destination, data);
                // The new page keeps the count, for removing earlier pages once it appears.
                page.NumberOfPreviousPageToRemoveOnAppearing = numberOfPagesToRemove;
                page.RegisterMessages();

                await Page.Navigation.PushAsync(page.ToPage(), animated);
            });
        }

        protected void PushToRoot(DestinationMappings destination, object data)
        {
            ThreadCoordinator.BeginInvokeOnMainThread(async () =>
            {
                await _PreparePageForNavigation();

                var page = DestinationResolver.ResolveDestination(destination, data);
                page.RegisterMessages();

                // Replaces the app's whole main page with a new navigation page, so the old stack
                // is dropped and the resolved page is its only entry.
                Application.Current.MainPage = DestinationResolver.CreateNavigationPage(page.ToPage());
            });
        }

        protected void RemovePage(Xamarin.Forms.Page page)
        {
            // The page stops getting messages before it leaves the stack.
            ThreadCoordinator.BeginInvokeOnMainThread(() =>
            {
                ((IPage) page).UnregisterMessages();
                Page.Navigation.RemovePage(page);
            });
        }

        private async Task _PreparePageForNavigation()
        {
            if (Page.ViewModel is IPersistedPageViewModel persistedPageViewModel)
            {
                // Saving runs off the UI thread but is awaited, so it ends before navigation
                // continues.
                await Task.Run(() => persistedPageViewModel.PersistData());
            }

            if (Page is BaseMasterDetailPage masterDetailPage)
            {
                if (masterDetailPage.ChildPage.ViewModel is IPersistedPageViewModel childPageViewModel)
                {
                    await Task.Run(() => childPageViewModel.PersistData());
                }
            }
            
            // The current page stops getting messages before it is covered, popped or replaced.
            Page.UnregisterMessages();
        }
    }
}
