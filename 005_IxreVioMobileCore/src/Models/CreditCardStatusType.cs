/*
 * Credit card record states, with explicit values that jump from 4 to 9.
 */
using System;

namespace IxreVio.MobileCore.Models
{
    public enum CreditCardStatusType
    {
        Obsolete = 0,
        Current = 1,
        PrintedAndPosted = 2,
        Completed = 3,
        ObsoleteHistory = 4,
        TemporaryBackorderStatus = 9,
    }
}
