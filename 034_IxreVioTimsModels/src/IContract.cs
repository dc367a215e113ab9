/*
 * Gives a contract three optional dates, each null when unset.
 */
using System;

namespace IxreVio.Tims.Models
{
    public interface IContract
    {
        DateTime? ExpirationDate { get; set; }
        DateTime? LastChangeDate { get; set; }
        DateTime? StartDate { get; set; }
    }
}
