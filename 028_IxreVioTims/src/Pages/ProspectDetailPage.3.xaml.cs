/*
 * Code-behind for a prospect detail page that turns messenger messages and view-model events into
 * navigation, list selection and map launches. The constructor registers seven message handlers,
 * and SubscribeToContext attaches property-change handlers to the view model and its four customer
 * lists before calling Loaded. Nearly every handler casts BindingContext to
 * ProspectDetailPageViewModel, so that must be the context's type whenever a message or back press
 * arrives. OnAppearing and OnDisappearing detach and reattach the content's bindings each time the
 * page is hidden and shown.
 */
using Acr.UserDialogs;
using IxreVio.MobileCore.Core.Extensions;
using IxreVio.MobileCore.Core.ViewModel.PageNavigation;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.MessengerService.Contracts;
using IxreVio.MobileCore.UserInterface.Events;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims.Models;
using IxreVio.Tims.Pages.Contracts;
using IxreVio.Tims.ViewModels;
using IxreVio.Tims.ViewModels.CallCenter.Modal;
using IxreVio.Tims.ViewModels.StopTracking;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Mapping = IxreVio.MobileCore.Maps.Models;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProspectDetailPage : BaseContentPage
    {
        public ProspectDetailPage()
        {
            InitializeComponent();

            // Registration happens in the constructor, so messages can arrive before
            // SubscribeToContext runs; only the three attachment handlers check for a null
            // BindingContext, and the rest assume one is already set.
            WeakReferenceMessengerService.DefaultInstance.Register<DisplayOrderHistoryMessage>(this, OnDisplayOrderHistoryMessageMessageReceived);
            WeakReferenceMessengerService.DefaultInstance.Register<DisplayStopsAtAddressMessage>(this, OnDisplayStopsAtAddressMessageReceived);
            WeakReferenceMessengerService.DefaultInstance.Register<AddedFirstContent2AttachmentMessage>(this, OnAddedFirstContent2AttachmentMessageReceived);
            WeakReferenceMessengerService.DefaultInstance.Register<AddedFirstContent3AttachmentMessage>(this, OnAddedFirstContent3AttachmentMessageReceived);
            WeakReferenceMessengerService.DefaultInstance.Register<AddedFirstContent4AttachmentMessage>(this, OnAddedFirstContent4AttachmentMessageReceived);
            WeakReferenceMessengerService.DefaultInstance.Register<DisplayCustomerLocationInMapsMessage>(this, OnDisplayCustomerLocationInMapsMessageReceived);
            WeakReferenceMessengerService.DefaultInstance.Register<ConvertTakenOrderMessage>(this, OnConvertTakenOrderMessageReceived);
        }

        protected override void SubscribeToContext()
        {
            base.SubscribeToContext();

            // A hard cast, so any other BindingContext type throws InvalidCastException here. The
            // four lists share one handler, which tells them apart by sender.
            var viewModel = (ProspectDetailPageViewModel)BindingContext;
            viewModel.PropertyChanged += OnViewModelPropertyChanged;
            viewModel.Customer1List.PropertyChanged += OnCustomerListsPropertyChanged;
            viewModel.Customer2List.PropertyChanged += OnCustomerListsPropertyChanged;
            viewModel.Customer3List.PropertyChanged += OnCustomerListsPropertyChanged;
            viewModel.Customer4List.PropertyChanged += OnCustomerListsPropertyChanged;
            // Loaded is called after all handlers are attached, so property changes raised while
            // loading already reach them.
            viewModel.Loaded();
        }

        protected override bool OnBackButtonPressed()
        {
            // The back press is consumed (true) only when CancelCommand can run; returning false
            // lets the platform do its default back navigation.
            if (((ProspectDetailPageViewModel)this.BindingContext).CancelCommand.CanExecute(null))
            {
                ((ProspectDetailPageViewModel)this.BindingContext).CancelCommand.Execute(null);

                return true;
            }

            return false;
        }

        protected override async Task WorkflowBackButtonPressed()
        {
            // The base workflow step finishes before Save(false); with ConfigureAwait(false), Save
            // may continue off the UI thread.
            await base.WorkflowBackButtonPressed().ConfigureAwait(false);

            var viewModel = ((ProspectDetailPageViewModel)BindingContext);

            await viewModel.Save(false).ConfigureAwait(false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The content inherits the page's binding context again when the page is shown.
            this.Content.ClearValue(BindableObject.BindingContextProperty);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            
            // An explicit null overrides the inherited context while the page is hidden, so
            // content bindings stop tracking the view model until OnAppearing clears this local
            // value.
            this.Content.BindingContext = null;
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void OnCustomerListsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property name is matched as a string, so only a "SelectedContact1" change whose
            // selected contact has ContactCode1 equal to PrivacyStatement.Yes gets through; all
            // other changes fall through with no effect.
            if (e.PropertyName == "SelectedContact1" && sender is ProspectDetailKindListViewModel viewModel && viewModel.SelectedContact != null && viewModel.SelectedContact.ContactCode1 == PrivacyStatement.Yes)
            {
                // The privacy page is fetched from the navigator's page list, not pushed; the
                // as-cast yields null if it is absent or of another type, and then nothing
                // happens.
                var page = ((INavigator)App.Blackboard[App.BlackboardKey_Navigator]).GetPageFromList("PrivacyStatementPage") as PrivacyStatementPage;

                if (page != null) 
                {
                    var vm = page.BindingContext as PrivacyStatementPageViewModel;
                    // The customer is copied over first so that the decision made on the next line
                    // applies to this page's customer.
                    vm.CustomerViewModel = ((ProspectDetailPageViewModel)this.BindingContext).CustomerViewModel;
                    vm.OnWorkflowPageDecision(PrivacyStatement.Yes.ToString());
                }
            }
        }

        private void OnDisplayOrderHistoryMessageMessageReceived(object recipient, DisplayOrderHistoryMessage message)
        {
            var window = App.WindowHandlerService.ShowSearchOrderHistoryWindow(new SearchOrderHistoryWindowEventArgs(message.CustomerNumber, message.ShiptoNumber));

            // The page is enabled again after the order-history window has been requested.
            this.IsEnabled = true;
        }

        private async void OnDisplayStopsAtAddressMessageReceived(object recipient, DisplayStopsAtAddressMessage message)
        {
            using (UserDialogs.Instance.Loading(StringResources.Sentence_LookingUpPleaseWait))
            {
                var vm = ((ProspectDetailPageViewModel)this.BindingContext);
                // While editing, addresses come from GetAddressListFor(true); otherwise the
                // customer's saved address list view is searched.
                var addrList = vm.IsUserEditing ? vm.GetAddressListFor(true) : vm.CustomerViewModel.AddressList.View;
               
                // Stops come from the current route only; ConfigureAwait(true) keeps the rest of
                // this handler on the captured context.
                var closestStopsResult = await App.ManagerFactory.StopManager.GetClosestStopsAsync(App.Blackboard.CurrentRouteID).ConfigureAwait(true);

                // The first stop whose Street1 equals any address's Street1 exactly wins. With
                // stops A and B both on the same matching street, only A's StopCode is shown
                // because of the break. If nothing matches, no page is pushed and the loading
                // dialog simply closes.
                foreach (var stop in closestStopsResult.Response)
                {
                    if (addrList.Any(a=>a.Street1 == stop.Street1))
                    {
                        var page = (StopDetailPage)((INavigator)App.Blackboard[App.BlackboardKey_Navigator]).GetPageFromList("StopDetailPage");
                        // A fresh view model is created on each match, so a StopCode from an
                        // earlier visit is never carried over.
                        page.BindingContext = new StopDetailPageViewModel();
                        ((StopDetailPageViewModel) page.BindingContext).StopCode = stop.StopCode;
                       
                        await ((INavigator)App.Blackboard[App.BlackboardKey_Navigator]).PushAsync(page).ConfigureAwait(true);

                        break;
                    }
                }
            }
        }


        /// <summary>
        /// The three attachment handlers differ only in which list supplies the item; each switches
        /// Kind to OrderFlow and then selects that list's first entry.
        /// </summary>
        private void OnAddedFirstContent2AttachmentMessageReceived(object recipient, AddedFirstContent2AttachmentMessage message)
        {
            var viewModel = (ProspectDetailPageViewModel)this.BindingContext;

            if (viewModel == null)
                return;

            viewModel.Kind = ProspectDetailKind.OrderFlow;

            // Clearing SelectedItem first makes the next assignment a real change even if that
            // item was already selected. The work is posted to the main thread because the message
            // may arrive on another thread. On an empty list, FirstOrDefault leaves nothing
            // selected.
            Device.BeginInvokeOnMainThread(() => {
                ProspectDetailBidListView.SelectedItem = null;
                ProspectDetailBidListView.SelectedItem = viewModel.Customer2List.View.FirstOrDefault();
            });
        }

        private void OnAddedFirstContent3AttachmentMessageReceived(object recipient, AddedFirstContent3AttachmentMessage message)
        {
            var viewModel = (ProspectDetailPageViewModel)this.BindingContext;

            if (viewModel == null)
                return;

            viewModel.Kind = ProspectDetailKind.OrderFlow;

            Device.BeginInvokeOnMainThread(() => {
                ProspectDetailBidListView.SelectedItem = null;
                ProspectDetailBidListView.SelectedItem = viewModel.Customer3List.View.FirstOrDefault();
            });
        }
        
        private void OnAddedFirstContent4AttachmentMessageReceived(object recipient, AddedFirstContent4AttachmentMessage message)
        {
            var viewModel = (ProspectDetailPageViewModel)this.BindingContext;

            if (viewModel == null)
                return;

            viewModel.Kind = ProspectDetailKind.OrderFlow;

            Device.BeginInvokeOnMainThread(() => {
                ProspectDetailBidListView.SelectedItem = null;
                ProspectDetailBidListView.SelectedItem = viewModel.Customer4List.View.FirstOrDefault();
            });
        }

        private void OnConvertTakenOrderMessageReceived(object recipient, ConvertTakenOrderMessage message)
        {
            var viewModel = (ProspectDetailPageViewModel)this.BindingContext;

            // The status is applied before navigating, so the order guide opens with the updated
            // state; Execute is called without a CanExecute check.
            viewModel.UpdateStatus(message.States, message.SelectedState);

            viewModel.NavigateToOrderGuideCommand.Execute(null);
        }

        private void OnDisplayCustomerLocationInMapsMessageReceived(object recipient, DisplayCustomerLocationInMapsMessage message)
        {
            var viewModel = (ProspectDetailPageViewModel)this.BindingContext;

            // Missing coordinates become 0. For example, Latitude null and Longitude -87.6 place
            // the pin at (0, -87.6); the pin's ID is the customer number.
            App.MobileCoreServices.ExternalLaunchService.OpenInMap(new Mapping.Pin()
            {
                ID = viewModel.CustomerViewModel.CustomerNumber,
                Label = viewModel.CustomerViewModel.CustomerName,
                Address = viewModel.CustomerViewModel.Address.ToString(),
                Latitude = viewModel.CustomerViewModel.Latitude ?? 0,
                Longitude = viewModel.CustomerViewModel.Longitude ?? 0
            });
        }
    }
}
