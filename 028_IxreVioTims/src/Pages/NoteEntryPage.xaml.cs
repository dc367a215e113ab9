/*
 * Shows a note entry view bound to a view model that is initialized from the constructor's data
 * and tracks whether the editor has focus.
 */
using System;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NoteEntryPage : BaseContentPage
    {
	    private readonly NoteEntryPageViewModel mViewModel;

		public NoteEntryPage(object data)
		{
			InitializeComponent();
            mViewModel = new NoteEntryPageViewModel();
		    mViewModel.Initialize(data);
            // Copies each editor focus change into IsKeyboardUp, so it is true while the editor
            // has focus and false after.
            MyNoteEntryView.OnEditorFocusedAction = new Action<object, FocusEventArgs>((sender, focusEventArgs) => 
                mViewModel.IsKeyboardUp = focusEventArgs.IsFocused);
            // Set after Initialize, so bindings first read the initialized values.
            BindingContext = mViewModel;
		}

	    public override IPageViewModel ViewModel => mViewModel;
    }
}
