/*
 * Shows an Android date dialog when a DatePickerSvgImageAdvanced element reports a tap, and writes
 * the result back to the element's Date. OnElementChanged subscribes to taps, each tap builds a
 * new dialog seeded from PickerDate, and the dialog's set and cancel handlers push the result.
 * Dispose detaches every subscription.
 */
using Android.App;
using Android.Content;
using IxreVio.MobileCore.SvgImageService;
using IxreVio.MobileCore.SvgImageService.Droid;
using IxreVio.Tims.Views;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(DatePickerSvgImageAdvanced), typeof(IxreVio.Tims.Droid.Renderers.DatePickerSvgImageAdvancedRenderer))]

namespace IxreVio.Tims.Droid.Renderers
{
    public class DatePickerSvgImageAdvancedRenderer : SvgImageAdvancedRenderer
    {
        /// <summary>
        /// The current dialog is kept so its handlers can be detached when a new one replaces it or
        /// the renderer is disposed.
        /// </summary>
        private DatePickerDialog? mDatePickerDialog;
        private DatePickerSvgImageAdvanced? mDatePicker;

        public DatePickerSvgImageAdvancedRenderer(Context context)
            : base(context)
        {
        }

        private void _DatePickerDialogOnCancelEvent(object? sender, EventArgs eventArgs)
        {
            // Cancelling writes DateTime.MinValue into Date as the no-date value.
            mDatePicker!.Date = DateTime.MinValue;
        }

        private void _DatePickerDialogOnDateSet(object? sender, DatePickerDialog.DateSetEventArgs args)
        {
            // Resetting to MinValue first makes the next assignment a real change even when the
            // same day is picked again. For example, with Date at 5 May and 5 May picked, Date
            // goes to MinValue and then back to 5 May.
            if (mDatePicker!.Date == args.Date)
            {
                mDatePicker!.Date = DateTime.MinValue;
            }
            mDatePicker!.Date = args.Date;

            mDatePickerDialog!.CancelEvent -= _DatePickerDialogOnCancelEvent;
            mDatePickerDialog!.DateSet -= _DatePickerDialogOnDateSet;
            mDatePickerDialog = null;
        }

        private void _DatePickerHasBeenTapped(object? sender, EventArgs args)
        {

            if (mDatePickerDialog != null)
            {
                mDatePickerDialog.CancelEvent -= _DatePickerDialogOnCancelEvent;
                mDatePickerDialog.DateSet -= _DatePickerDialogOnDateSet;
            }

            // A PickerDate of MinValue means nothing has been chosen yet, so the dialog opens on
            // today.
            DateTime lDateTime = mDatePicker!.PickerDate == DateTime.MinValue ? DateTime.Today : mDatePicker!.PickerDate;

            // Android months are zero-based, so March (Month 3) is passed as 2.
            mDatePickerDialog = new DatePickerDialog(Context, 2131689674, _DatePickerDialogOnDateSet,
                                                     lDateTime.Date.Year, lDateTime.Date.Month - 1, lDateTime.Date.Day);

            mDatePickerDialog.CancelEvent += _DatePickerDialogOnCancelEvent;
            mDatePickerDialog.Show();
        }

        protected override void Dispose(bool disposing)
        {
            if (mDatePickerDialog != null)
            {
                 {
                    mDatePickerDialog.CancelEvent -= _DatePickerDialogOnCancelEvent;
                    mDatePickerDialog.DateSet -= _DatePickerDialogOnDateSet;
                }
            }

            if (mDatePicker != null)
            {
                mDatePicker.HasBeenTapped -= _DatePickerHasBeenTapped;
            }

            base.Dispose(disposing);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<SvgImageAdvanced> args)
        {
            base.OnElementChanged(args);

            // The previous element is unsubscribed before switching, so taps on it no longer open
            // dialogs here.
            if (mDatePicker != null)
            {
                mDatePicker.HasBeenTapped -= _DatePickerHasBeenTapped;
            }

            if (args.NewElement != null)
            {
                // The as cast leaves mDatePicker null when the new element is another
                // SvgImageAdvanced type, and then no tap handler is attached.
                mDatePicker = args.NewElement as DatePickerSvgImageAdvanced;

                if (mDatePicker != null)
                {
                    mDatePicker.HasBeenTapped += _DatePickerHasBeenTapped;
                }
            }
        }
    }
}
