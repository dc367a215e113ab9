// Stands in for Android.App.Dialog, AlertDialog (and its Builder) and DatePickerDialog. There is no window: a shown
// dialog is listed in Dialog.Showing for a host to print; a host presses a button with GetButton(which).CallOnClick()
// and taps a list row with ClickItem(position). As on Android, either closes the dialog after its handler runs.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public class Dialog : Java.Lang.Object
	{
		static readonly List<Dialog> sShowing = new List<Dialog>();
		bool mOpen;

		public Dialog(Context context)
		{
			Context = context;
		}

		// Stand-in: the dialogs on screen, oldest first.
		public static IReadOnlyList<Dialog> Showing => sShowing;

		public Context Context { get; }

		public bool IsShowing => sShowing.Contains(this);

		public event EventHandler CancelEvent;

		public event EventHandler DismissEvent;

		public void Show()
		{
			mOpen = true;
			if (!IsShowing)
				sShowing.Add(this);
		}

		public void Hide()
		{
			sShowing.Remove(this);
		}

		public void Dismiss()
		{
			sShowing.Remove(this);
			if (!mOpen)
				return;
			mOpen = false;
			DismissEvent?.Invoke(this, EventArgs.Empty);
		}

		public void Cancel()
		{
			CancelEvent?.Invoke(this, EventArgs.Empty);
			Dismiss();
		}
	}

	public class AlertDialog : Dialog
	{
		readonly Dictionary<int, Button> mButtons = new Dictionary<int, Button>();
		EventHandler<DialogClickEventArgs> mItemHandler;

		protected AlertDialog(Context context) : base(context)
		{
		}

		// Stand-in: what the dialog shows.
		public string Title { get; private set; }
		public string Message { get; private set; }
		public View View { get; private set; }
		public IListAdapter Adapter { get; private set; }
		public bool Cancelable { get; private set; } = true;

		public Button GetButton(int whichButton)
		{
			return mButtons.TryGetValue(whichButton, out Button button) ? button : null;
		}

		public void ClickItem(int position)
		{
			mItemHandler?.Invoke(this, new DialogClickEventArgs(position));
			Dismiss();
		}

		protected void AddButton(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
		{
			var button = new Button(Context) { Text = text };
			button.Click += (sender, args) =>
			{
				handler?.Invoke(this, new DialogClickEventArgs((int)which));
				Dismiss();
			};
			mButtons[(int)which] = button;
		}

		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog mDialog;

			/// <summary>
			/// The theme id is ignored here, while Android styles the dialog with it.
			/// </summary>
			public Builder(Context context, int themeResId)
			{
				mDialog = new AlertDialog(context);
			}

			public Builder SetTitle(string title)
			{
				mDialog.Title = title;
				return this;
			}

			public Builder SetMessage(string message)
			{
				mDialog.Message = message;
				return this;
			}

			public Builder SetView(View view)
			{
				mDialog.View = view;
				return this;
			}

			public Builder SetCancelable(bool cancelable)
			{
				mDialog.Cancelable = cancelable;
				return this;
			}

			public Builder SetAdapter(IListAdapter adapter, EventHandler<DialogClickEventArgs> handler)
			{
				mDialog.Adapter = adapter;
				mDialog.mItemHandler = handler;
				return this;
			}

			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				mDialog.AddButton(DialogButtonType.Positive, text, handler);
				return this;
			}

			public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler)
			{
				return SetPositiveButton(mDialog.Context.Resources.GetString(textId), handler);
			}

			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				mDialog.AddButton(DialogButtonType.Negative, text, handler);
				return this;
			}

			public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler)
			{
				return SetNegativeButton(mDialog.Context.Resources.GetString(textId), handler);
			}

			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				mDialog.AddButton(DialogButtonType.Neutral, text, handler);
				return this;
			}

			/// <summary>
			/// Returns the one dialog this builder has filled in, so a second call gives the same
			/// object, while Android's Create makes a new AlertDialog on each call.
			/// </summary>
			public AlertDialog Create()
			{
				return mDialog;
			}
		}
	}

	public class DatePickerDialog : AlertDialog
	{
		/// <summary>
		/// The theme id is ignored here, while Android styles the picker with it.
		/// </summary>
		public DatePickerDialog(Context context, int themeResId, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth)
			: base(context)
		{
			DateSet += callBack;
			UpdateDate(year, monthOfYear, dayOfMonth);
			AddButton(DialogButtonType.Positive, context.Resources.GetString(Android.Resource.String.Ok), (sender, args) => DateSet?.Invoke(this, new DateSetEventArgs(Date)));
			AddButton(DialogButtonType.Negative, context.Resources.GetString(Android.Resource.String.Cancel), (sender, args) => Cancel());
		}

		// Stand-in: the date the picker shows.
		public DateTime Date { get; private set; }

		public event EventHandler<DateSetEventArgs> DateSet;

		// Months count from 0, as on Android.
		public void UpdateDate(int year, int month, int dayOfMonth)
		{
			Date = new DateTime(year, month + 1, dayOfMonth);
		}

		public class DateSetEventArgs : EventArgs
		{
			public DateSetEventArgs(DateTime date)
			{
				Date = date;
			}

			public DateTime Date { get; }
		}
	}
}
