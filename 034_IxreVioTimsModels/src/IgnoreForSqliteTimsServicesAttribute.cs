using System;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Marks a property that is not kept for the SQLite-backed services; a marker only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoreForSqliteTimsServicesAttribute : Attribute
    {
    }
}
