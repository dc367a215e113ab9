/*
 * Builds a page for a list of cylinder workflow states paired with a string, which arrive as the
 * navigation argument, and exposes one view model as both binding context and ViewModel.
 */
using System;
using System.Collections.Generic;

using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    public partial class WorkflowStatesPage : BaseContentPage
    {
        readonly WorkflowStatesPageViewModel mViewModel;

        public WorkflowStatesPage(object data)
        {
            InitializeComponent();

            mViewModel = new WorkflowStatesPageViewModel();
            // Throws InvalidCastException unless data is exactly this tuple type.
            mViewModel.Initialize((Tuple<List<CylinderWorkflowState>, string>)data);
 
            // Set after Initialize so the first binding pass reads populated values.
            BindingContext = mViewModel;
        }

        public override IPageViewModel ViewModel => mViewModel;

    }
}
