/*
 * Builds a page for editing an order comment by casting the navigation data into a view model that
 * becomes the binding context. On platforms other than iOS, editor focus changes set the view
 * model's keyboard flag, which shows or hides the Done label.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCommentEditPage : BaseContentPage
    {
        readonly OrderCommentEditPageViewModel mViewModel;

        public OrderCommentEditPage(Object data)
        {
            InitializeComponent();

            if (Device.RuntimePlatform == Device.iOS)
            {
                // On iOS the label stays hidden regardless of focus.
                DoneLabel.IsVisible = false;
            }
            else
            {
                DoneLabel.SetBinding(IsVisibleProperty, nameof(OrderCommentEditPageViewModel.IsKeyboardUp));
            }

            mViewModel = new OrderCommentEditPageViewModel();
            // A data object that is not this exact tuple type throws InvalidCastException here.
            mViewModel.Initialize((Tuple<List<Models.OrderComment>, Models.OrderComment>)data);
            BindingContext = mViewModel;
        }

        public override IPageViewModel ViewModel => mViewModel;

        void _OnCommentEditorFocused(object sender, FocusEventArgs focusEventArgs)
        {
            // Gaining focus sets the flag true and losing focus sets it false.
            mViewModel.IsKeyboardUp = focusEventArgs.IsFocused;
        }
    }
}
