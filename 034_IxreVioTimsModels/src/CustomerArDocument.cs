using IxreVio.MobileCore.Models.Pagination;
using Newtonsoft.Json;
using System;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Provides data related to a Customer's Documents that are open.
    /// </summary>
    public class CustomerArDocument
    {
        /// <summary>
        /// Represents ApplyToNumber
        /// </summary>
        public string ApplyToNumber { get; set; }

        /// <summary>
        /// Represents Balance
        /// </summary>
        public decimal Balance { get; set; }

        /// <summary>
        /// Represents CustomerCode
        /// </summary>
        public string CustomerCode { get; set; }

        /// <summary>
        /// Represents DaysPastDue
        /// </summary>
        public int DaysPastDue { get; set; }

        /// <summary>
        /// Represents DetailedDocumentType
        /// </summary>
        public int DetailedDocumentType { get; set; }

        /// <summary>
        /// Represents DocumentAge
        /// </summary>
        public int DocumentAge { get; set; }

        /// <summary>
        /// Represents DocumentDate
        /// </summary>
        public DateTime? DocumentDate { get; set; }

        /// <summary>
        /// Represents DocumentNumber
        /// </summary>
        public string DocumentNumber { get; set; }

        /// <summary>
        /// Represents DocumentType
        /// </summary>
        public int DocumentType { get; set; }

        /// <summary>
        /// Represents DueDate
        /// </summary>
        public DateTime? DueDate { get; set; }

        /// <summary>
        /// Represents Identity
        /// </summary>
        [IgnoreForSqliteTimsServices]
        public Guid Identity { get; set; }

        /// <summary>
        /// Represents OriginalDocumentAmount
        /// </summary>
        public decimal OriginalDocumentAmount { get; set; }

        /// <summary>
        /// Default constructor for CustomerArDocument
        /// </summary>
        public CustomerArDocument()
        {
            // Every new instance gets a fresh random Identity, and that includes instances created
            // by JSON deserialization. Identity is marked to be ignored for the Sqlite/Tims
            // services, so it serves only as a local key. It is not stable across reloads: the
            // same document fetched twice gets two different Identity values, and comparing
            // documents across fetches must use DocumentNumber or other server fields instead.
            Identity = Guid.NewGuid();
        }
    }
}
