/*
 * Grid-based note entry that hides its done label on iOS, elsewhere ties the label's visibility to
 * the binding context's IsKeyboardUp, and relays editor focus events to an optional callback.
 */
using System;
using IxreVio.MobileCore.UserInterface.Common;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.MobileCore.UserInterface.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NoteEntryView : Grid
	{
		public NoteEntryView()
		{
			InitializeComponent();

			if (Device.RuntimePlatform == Device.iOS)
			{
				DoneLabel.IsVisible = false;
			}
			else
			{
				DoneLabel.SetBinding(IsVisibleProperty, "IsKeyboardUp");
			}
		}

		public Action<object, FocusEventArgs> OnEditorFocusedAction { get; set; }

		void _OnEditorFocused(object sender, FocusEventArgs focusEventArgs)
		{
			// Focus events are dropped silently when no callback has been assigned.
			OnEditorFocusedAction?.Invoke(sender, focusEventArgs);
		}
	}
}
