/*
 * Hosts an order page as the detail of a master-detail page and flips the master menu open or shut
 * on each ShowMenuMessage; one OrderMasterPageViewModel serves as binding context for both the
 * page and its master pane.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.Models.Messages;
using Xamarin.Forms;
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.Pages
{
    public partial class OrderMasterPage : BaseMasterDetailPage
    {
        #region *** Constructors               ***

        /// <summary>
        /// Chains with null, so the detail OrderPage is built with null data.
        /// </summary>
        public OrderMasterPage() : this(null)
        {
        }

        public OrderMasterPage(object data)
        {
            InitializeComponent();

            Detail = new OrderPage(data);

            mViewModel = new OrderMasterPageViewModel();
			BindingContext = mViewModel;
			// The master pane gets the same instance set directly, so its bindings read the page's
			// view model.
			Master.BindingContext = mViewModel;
        }

		#endregion
        #region *** Public Methods             ***

		public override void RegisterMessages()
        {
            base.RegisterMessages();

            Messenger.Register<ShowMenuMessage>(this, (message) =>
            {
                // The notification fires only when the menu is about to open; closing raises
                // nothing.
                if (! IsPresented)
                {
                    mViewModel.RaisePropertyChanged(nameof(RegisterMessages));
                }

				IsPresented = !IsPresented;
            });
        }

        public override void UnregisterMessages()
        {
            base.UnregisterMessages();

            // Removes the handler added in RegisterMessages, so later messages no longer toggle
            // the menu.
            Messenger.Unregister<ShowMenuMessage>(this);

        }

        #endregion
        #region *** Private Event Handlers     ***
        #endregion

		#region *** Bindable Properties        ***

		public override IPageViewModel ViewModel
        {
            get { return mViewModel; }
        }
        #endregion
        #region *** Private Methods            ***
        #endregion

		#region *** Member Variables           ***

        private readonly OrderMasterPageViewModel mViewModel;

        #endregion
    }
}
