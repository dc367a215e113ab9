/*
 * Exposes a customer contact for a selectable, sortable list, wrapping a CustomerContact model
 * with customer and contact fields, a per-row tap command and a text filter. Several name and
 * phone fields are settable, while identity fields such as CustomerId are read-only.
 */
using System;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.ViewModels.Contracts;
using GalaSoft.MvvmLight.Command;

namespace IxreVio.Tims.ViewModels
{
    public interface ICustomerContactViewModel : ISelectableViewModel, IComparable
    {
        CustomerContact Contact { get; }
        string ContactName { get; set; }
        string ContactPhoneNumber { get; set; }
        string CustomerCode { get; set; }
        Guid CustomerId { get; }
        string CustomerName { get; set; }
        string CustomerNameAndCode { get; }
        string CustomerPhone { get; set; }
        Guid DefaultCustContactId { get; }
        string Email { get; }
        bool IsCustomer { get; }
        bool IsDefaultContact { get; }
        bool IsFirstInGrouping { get; set; }
        bool IsProspect { get; }
        string LastUsed { get; }
        RelayCommand<object> ListItemTappedCommand { get; set; }
        string Name { get; }
        string Phone { get; }
        string Title { get; }

        /// <summary>
        /// Returns whether this row matches the given text; the matching rule is left to the
        /// implementer.
        /// </summary>
        bool Filter(string filterText);
    }
}
