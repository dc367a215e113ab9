/*
 * Creates its view model from the caller's data in the constructor, then makes it the binding
 * target for the compiled XAML.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ListViewGrid = IxreVio.MobileCore.UserInterface.Views.ListViewGrid;
using CUListView = IxreVio.MobileCore.UserInterface.Views.CUListView;
using CUListViewSeparator = IxreVio.MobileCore.UserInterface.Views.CUListViewSeparator;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.Tims.Managers;
using IxreVio.MobileCore.UserInterface;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCommentListPage : BaseContentPage
    {
        #region Private Members
        private readonly OrderCommentsListPageViewModel mViewModel;
        #endregion

        #region Public Members
        public override IPageViewModel ViewModel => mViewModel;
        #endregion

        #region Constructor
        public OrderCommentListPage(Object data)
        {
            InitializeComponent();

            mViewModel = new OrderCommentsListPageViewModel();
            // The cast expects a Tuple of a string and a list of OrderComment; any other type
            // throws InvalidCastException, while null passes the cast unchanged.
            mViewModel.Initialize((Tuple<string, List<Models.OrderComment>>)data);

            // Set after Initialize so bindings first read a view model that already holds the
            // passed data.
            BindingContext = mViewModel;
        }
        #endregion
    }
}
