/*
 * Renders a Forms Picker as an edit text that opens a modal dialog with a NumberPicker wheel of
 * the element's items when it is clicked or focused. The element's Items collection is watched, so
 * _UpdatePicker refreshes the shown text and hint whenever the items, title or selection change.
 * The dialog reference is the shared state. While it is non-null, OnClick opens nothing new, and
 * _clearAlertDialog disposes and clears it after OK, Cancel, loss of focus or disposal. The
 * element's IsFocused stays true while the dialog is up.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Droid.Extensions;
using IxreVio.MobileCore.UserInterface.Droid.Renderers;
using IxreVio.MobileCore.UserInterface.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using PickerRenderer = Xamarin.Forms.Platform.Android.PickerRenderer;
using View = Android.Views.View;

[assembly: ExportRenderer(typeof(PlainBindablePicker), typeof(PlainBindablePickerRenderer))]
namespace IxreVio.MobileCore.UserInterface.Droid.Renderers
{
	public class PlainBindablePickerRenderer : ViewRenderer<Picker, PickerEditText>, IPickerRenderer
	{
		#region Constructors

		public PlainBindablePickerRenderer(Context context) : base(context)
		{
			AutoPackage = false;
		}

		#endregion
		#region Public Methods

		/// <summary>
		/// Opens the selection dialog once, and a second call while a dialog exists does nothing.
		/// On OK the wheel's value becomes SelectedIndex. With items A, B and C and the wheel on B,
		/// the index becomes 1 and the text becomes B.
		/// </summary>
		public void OnClick()
		{
			if (mAlertDialog == null)
			{

				Picker model = Element;
				NumberPicker picker = new NumberPicker(Context);
				if (model.Items?.Any() == true)
				{
					// The wheel's range is the indexes 0 to Count-1, and it shows the item strings
					// in place of numbers. Wrapping is off, so the wheel stops at both ends.
					picker.MaxValue = model.Items.Count - 1;
					picker.MinValue = 0;
					picker.SetDisplayedValues(model.Items.ToArray());
					picker.WrapSelectorWheel = false;
					// Blocking descendant focus keeps the wheel's inner text field from taking
					// focus and raising the keyboard.
					picker.DescendantFocusability = DescendantFocusability.BlockDescendants;
					picker.Value = model.SelectedIndex;
				}

				LinearLayout layout = new LinearLayout(Context) { Orientation = Orientation.Vertical };
				layout.AddView(picker);
				
				IElementController elementController = Element;
				elementController.SetValueFromRenderer(VisualElement.IsFocusedProperty, true);
				using (var builder = new Android.App.AlertDialog.Builder(Context, Resource.Style.AlertDialogTheme))
				{
					builder.SetView(layout);
					builder.SetTitle(model.Title ?? string.Empty);
					// The back key and taps outside cannot close the dialog, so only its two
					// buttons end it.
					builder.SetCancelable(false);
					builder.SetNegativeButton(global::Android.Resource.String.Cancel, (sender, args) =>
					{
						elementController.SetValueFromRenderer(VisualElement.IsFocusedProperty, false);
						_clearAlertDialog();
					});
					builder.SetPositiveButton(global::Android.Resource.String.Ok, (sender, args) =>
					{
						elementController.SetValueFromRenderer(Picker.SelectedIndexProperty, picker.Value);

						// The element may have been detached while the dialog was open.
						if (Element != null)
						{
							if (model.Items.Count > 0 && Element.SelectedIndex >= 0)
							{
								Control.Text = model.Items[Element.SelectedIndex];
							}

							elementController.SetValueFromRenderer(VisualElement.IsFocusedProperty, false);
							((PlainBindablePicker)Element)?.ValidationAction?.Invoke();
						}

						_clearAlertDialog();
					});
					mAlertDialog = builder.Create();
				}

				// Any dismissal, including one by a button, sets IsFocused back to false.
				mAlertDialog.DismissEvent += (sender, args) => { elementController.SetValueFromRenderer(VisualElement.IsFocusedProperty, false); };
				mAlertDialog.Show();
				mAlertDialog.FormatDialogButtons();
			}
		}

		#endregion
		#region Methods

		void _clearAlertDialog()
		{
			if (mAlertDialog != null)
			{
				mAlertDialog.Dispose();
				mAlertDialog = null;
			}
		}

		void _RowsCollectionChanged(object sender, EventArgs args)
		{
			_UpdatePicker();
		}

		/// <summary>
		/// Sets the hint to the title, and sets the text to the selected item or to empty when
		/// nothing is selected. The element is asked to re-measure only when the text actually
		/// changed.
		/// </summary>
		void _UpdatePicker()
		{
			Control.Hint = Element.Title;

			string text = Control.Text;

			if (Element.SelectedIndex == -1 || Element.Items == null)
			{
				Control.Text = null;
			}
			else
			{
				Control.Text = Element.Items[Element.SelectedIndex];
			}

			if (text != Control.Text)
			{
				Element.NativeSizeChanged();
			}
		}

		#endregion
		#region Overrides

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The flag stops a second Dispose call from unsubscribing and disposing the dialog
				// again.
				if (mIsDisposed == false)
				{
					mIsDisposed = true;

					((INotifyCollectionChanged)Element.Items).CollectionChanged -= _RowsCollectionChanged;
					_clearAlertDialog();
				}
			}

			base.Dispose(disposing);
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Picker> args)
		{
			if (args.OldElement != null)
			{
				((INotifyCollectionChanged)args.OldElement.Items).CollectionChanged -= _RowsCollectionChanged;
			}

			if (args.NewElement != null)
			{
				((INotifyCollectionChanged)args.NewElement.Items).CollectionChanged += _RowsCollectionChanged;

				// The native edit text is created once and reused when the element is swapped. It
				// receives this renderer as its IPickerRenderer.
				if (Control == null)
				{
					PickerEditText picker = new PickerEditText(Context, this);
					if (Element is PlainBindablePicker plainPicker)
					{
						picker.SetTextColor(plainPicker.TextColor.ToAndroid());
					}

					SetNativeControl(picker);
				}

				_UpdatePicker();
			}

			base.OnElementChanged(args);
		}

		protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
		{
			base.OnElementPropertyChanged(sender, args);

			if (args.PropertyName == Picker.TitleProperty.PropertyName || args.PropertyName == Picker.SelectedIndexProperty.PropertyName)
			{
				_UpdatePicker();
			}

			if (Control != null)
			{
				PlainBindablePicker bp = (PlainBindablePicker) Element;
				if (string.Equals(args.PropertyName, Picker.TextColorProperty.PropertyName))
				{
					Control.SetTextColor(bp.TextColor.ToAndroid());
				}
			}
		}

		protected override void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs args)
		{
			base.OnFocusChangeRequested(sender, args);

			// A focus request opens the dialog, going through the view's click listener when the
			// view is clickable. Losing focus closes any open dialog.
			if (args.Focus)
			{
				if (Clickable)
				{
					CallOnClick();
				}
				else
				{
					OnClick();
				}
			}
			else
			{
				_clearAlertDialog();
			}
		}

		#endregion
		#region Fields

		AlertDialog mAlertDialog;
		bool mIsDisposed;

		#endregion
	}
}
