/*
 * Declares what a customer view model provides on top of ISelectableViewModel and
 * ICodeDescriptionViewModel. It covers the wrapped Customer model and its contacts, display
 * strings for name, addresses, phone, email and salespeople, and flags for COD and suspension
 * warnings. It also includes two commands and a Filter test. Most members are read-only. Only
 * DesiredAddressType, some formatted address, phone and salesperson strings,
 * HasAtLeastOneSalesperson and ListItemTappedCommand have setters, so those are the values a
 * consumer may write.
 */
using IxreVio.MobileCore.ViewModels;
using GalaSoft.MvvmLight.Command;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Models;
using IxreVio.MobileCore.ViewModels.Contracts;
using System.Collections.Generic;

namespace IxreVio.Tims.ViewModels
{
    public interface ICustomerViewModel : ISelectableViewModel, ICodeDescriptionViewModel
	{
		AddressToMapType AddressToMapType { get; }
		bool AreAddressesEqual { get; }
		List<CustomerContact> Contacts { get; }
		Customer Customer { get; }
		string CustomerCode { get; }
		AddressType DesiredAddressType { get; set; }
		bool DisplayCodSuspendedWarnings { get; }
		bool DisplayCodWarning { get; }
		bool DisplaySuspendedWarning { get; }
		string FormattedAccountOpenedDate { get; }
		string FormattedBillingAddress { get; }
		string FormattedBillingAddressPhone { get; set; }
		string FormattedEmailAddress { get; }
		string FormattedName { get; }
		string FormattedNameUpper { get; }
		string FormattedPhoneNumber { get; }
		string FormattedSalesperson1Name { get; set; }
		string FormattedSalesperson1Number { get; set; }
		string FormattedSalesperson2Name { get; set; }
		string FormattedSalesperson2Number { get; set; }
		string FormattedSalesperson3Name { get; set; }
		string FormattedSalesperson3Number { get; set; }
		string FormattedShippingAddress { get; }
		string FormattedShippingAddressPhone { get; set; }
		string FormattedShippingAddressWithName { get; set; }
		string FormattedShippingNameUpper { get; }
		bool HasAtLeastOneSalesperson { get; set; }
		bool IsCodRequired { get; }
		bool IsCodRequiredOrIsCustomerSuspended { get; }
		bool IsCustomerSuspended { get; }
		bool IsMyCustomer { get; }
		/// <summary>
		/// The setter lets the list that hosts the row assign the tap command from outside.
		/// </summary>
		RelayCommand<object> ListItemTappedCommand { get; set; }
		string NextCallDate { get; }
		string Priority { get; }
		string SalespersonNumberName { get; }
		bool ShippingNameDiffersFromBillingName { get; }
		TimsRelayCommand ViewAddressCommand { get; }
		string WorkflowState { get; }

		/// <summary>
		/// Filter takes the address type as an argument, separate from the settable
		/// DesiredAddressType, and returns whether the row passes for the given text.
		/// </summary>
		bool Filter(string filterText, AddressType addressType);
	}
}
