/*
 * A note category with code and description, plus flags for receipt printing, showing in the app,
 * and being tied to a note.
 */
namespace IxreVio.MobileCore.Models
{
    public class NoteCategory
    {
        #region Property Definitions
        public string Code { get; set; }
        public string Description { get; set; }
        public bool IsPrintedOnMobileReceipt { get; set; }
        public bool IsShownOnMobileApplication { get; set; }
        public bool IsTiedToNote { get; set; }
        #endregion
    }
}
