/*
 * Holds one Order for the whole app in a static field that callers set and read directly. Writes
 * to Instance take a lock; reads do not. SaveLineToOrder edits that shared order's line list in
 * place, replacing lines by OrderLineId.
 */
using System.Linq;

namespace IxreVio.Tims.Models
{
    public static class CurrentOrder
    {
        private static readonly object mPadlock = new object();

        private static Order mInstance;

        public static Order Instance
        {
            get => mInstance;

            set
            {
                lock (mPadlock)
                {
                    mInstance = value;
                }
            }
        }

        /// <summary>
        /// Instance and its OrderLines must be non-null. Only the first line with the same
        /// OrderLineId is removed, and the new line is appended, so it moves to the end: saving a
        /// new B into A,B,C gives A,C,B.
        /// </summary>
        public static void SaveLineToOrder(OrderLine orderLine)
        {
            var previousLine = Instance.OrderLines.FirstOrDefault(line => line.OrderLineId == orderLine.OrderLineId);
            if (previousLine != null)
            {
                Instance.OrderLines.Remove(previousLine);
            }
            Instance.OrderLines.Add(orderLine);
        }
    }
}
