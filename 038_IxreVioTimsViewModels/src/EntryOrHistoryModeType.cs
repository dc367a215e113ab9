/*
 * Tells a page in entry mode from one showing history; Entry is 0 and so the default.
 */
namespace IxreVio.Tims.ViewModels
{
    public enum EntryOrHistoryModeType
    {
        Entry,
        History
    }
}
