/*
 * Turns the object passed in at navigation into an order-line view model, then shows it as the
 * page's binding context and through the ViewModel property.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using System;
using System.Collections.Generic;

namespace IxreVio.Tims.Pages
{
    /// <summary>
    /// Orderline Page
    /// </summary>
    public partial class OrderLinePage : BaseContentPage
    {
        #region CONSTRUCTORS

        /// <summary>
        /// New instance with ViewModel
        /// </summary>
        public OrderLinePage(object data)
        {
            InitializeComponent();
            // Navigation data is either a single OrderLine or a tuple pairing one OrderLine with a
            // list of OrderLines.
            if (data is OrderLine)
            {
                mViewModel = new OrderLinePageViewModel((OrderLine)data);
            }
            else
            {
                // Any other type, including null, leaves typeData null, so reading Item1 throws
                // NullReferenceException.
                var typeData = data as Tuple<OrderLine, List<OrderLine>>;
                mViewModel = new OrderLinePageViewModel(typeData.Item1, typeData.Item2);
            }
            // Bindings resolve against this view model only from this assignment on, after the
            // branch above has built it.
            BindingContext = mViewModel;
        }

        #endregion CONSTRUCTORS

        #region PROPERTIES

        /// <summary>
        /// ViewModel
        /// </summary>
        public override IPageViewModel ViewModel
        {
            get { return mViewModel; }
        }

        #endregion PROPERTIES

        #region FIELDS

        /// <summary>
        /// Readonly and set once in the constructor, so it is the same object as the
        /// BindingContext.
        /// </summary>
        private readonly OrderLinePageViewModel mViewModel;

        #endregion FIELDS
    }
}
