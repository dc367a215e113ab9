/*
 * Describes a question dialog with up to three buttons and their callbacks. When IsYesNoAlert is
 * set, the button text getters ignore stored values and return YES, NO and an empty neutral label.
 * Because the setters always write the backing fields, clearing the flag brings back whatever text
 * was set before. ToResetApp builds a ready-made reset confirmation with RESET and CANCEL buttons
 * and only an accept callback.
 */
using System;

namespace IxreVio.MobileCore.Models
{
    public class DialogQuestion
    {
        #region Fields
        private string mButtonAcceptText;
        private string mButtonDeclineText;
        private string mButtonNeutralText;
        #endregion

        #region Property Definitions
        public Action AcceptAction { get; set; }
        public string ButtonAcceptText
        {
			get { return IsYesNoAlert ? "YES" : mButtonAcceptText; }
			set { mButtonAcceptText = value; }
        }
		public string ButtonDeclineText
        {
			get { return IsYesNoAlert ? "NO" : mButtonDeclineText; }
			set { mButtonDeclineText = value; }
        }
		public string ButtonNeutralText
		{
			get { return IsYesNoAlert ? string.Empty : mButtonNeutralText; }
			set { mButtonNeutralText = value; }
		}
        public object Data { get; set; }
        public Action DeclineAction { get; set; }
        public bool IsYesNoAlert { get; set; }
        public string Message { get; set; }
        public Action NeutralAction { get; set; }
        public string Title { get; set; }
        #endregion

        #region Methods
        public static DialogQuestion ToResetApp(Action acceptAction)
        {
            return new DialogQuestion { Title = "Reset Application", Message = "Are you sure you want to reset the application?", ButtonAcceptText = "RESET", ButtonDeclineText = "CANCEL", AcceptAction = acceptAction };
        }
		#endregion
	}
}
