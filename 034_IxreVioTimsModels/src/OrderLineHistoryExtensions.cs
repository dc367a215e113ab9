/*
 * Marks a history line as a credit memo when its trimmed TransactionType equals either of two
 * fixed codes.
 */
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.Tims.Models
{
    public static class OrderLineHistoryExtensions
    {
        public static bool IsCreditMemoLine(this OrderLineHistory history)
        {
            return string.Equals(history.TransactionType.NullTrim(), "3")
                || string.Equals(history.TransactionType.NullTrim(), "5");
        }
    }
}
