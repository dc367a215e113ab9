/*
 * Salesperson record with contact details, default branch and territory, manager id and type.
 */
using System;

namespace IxreVio.Tims.Models
{
    public class Salesperson
    {
        public bool ApplicationSalesperson { get; set; }

        public Branch DefaultBranch { get; set; }

        public Territory DefaultTerritory { get; set; }

        public string Email { get; set; }

        /// <summary>
        /// Uses ToUpper with the current culture, so Name must be non-null whenever this is read.
        /// </summary>
        public string FormattedNameUpper => Name.ToUpper();

        /// <summary>
        /// String concatenation treats a null Number as empty, so Number "12" gives "Salesperson
        /// 12" and null gives "Salesperson ".
        /// </summary>
        public string FormattedNumber => "Salesperson " + Number;

        public string Name { get; set; }

        public string Number { get; set; }

        public long? PrimaryPhoneNumber { get; set; }

        public Guid? SalesManagerId { get; set; }

        public Guid SalespersonId { get; set; }

        public long? SecondaryPhoneNumber { get; set; }

        public string Title { get; set; }

        public SalespersonType Type { get; set; }

        public string Username { get; set; }
    }
}
