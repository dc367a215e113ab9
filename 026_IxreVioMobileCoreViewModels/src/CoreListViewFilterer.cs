using System;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.MobileCore.ViewModels
{
	/// <summary>
	/// Filter clauses that match text against several item fields at once.
	/// </summary>
	public static class CoreListViewFilterer
	{
		/// <summary>
		/// A method to use as a stand-alone, [static] filter for a CylinderInquiryViewModel
		/// </summary>
		/// <param name="filterText"></param>
		/// <returns></returns>
		public static Func<CylinderInquiryViewModel, bool> StandardCylinderInquiryViewModelFilterClause(string filterText)
		{
			// Each field is compared without regard to case; a null field or null filterText is
			// not guarded.
			return cylinderInquiryViewModel =>
				cylinderInquiryViewModel.Barcode.Contains(filterText, StringComparison.CurrentCultureIgnoreCase) ||
				cylinderInquiryViewModel.CustomerCodeAndName.Contains(filterText, StringComparison.CurrentCultureIgnoreCase) ||
				cylinderInquiryViewModel.LastTransactionDate.Contains(filterText, StringComparison.CurrentCultureIgnoreCase) ||
				cylinderInquiryViewModel.ManufacturerCode.Contains(filterText, StringComparison.CurrentCultureIgnoreCase) ||
				cylinderInquiryViewModel.ManufacturerSerialNumber.Contains(filterText, StringComparison.CurrentCultureIgnoreCase) ||
				cylinderInquiryViewModel.SourceType.Contains(filterText, StringComparison.CurrentCultureIgnoreCase) ||
				cylinderInquiryViewModel.UsernameAndInitials.Contains(filterText, StringComparison.CurrentCultureIgnoreCase) ||
				cylinderInquiryViewModel.WorkflowState.Contains(filterText, StringComparison.CurrentCultureIgnoreCase) ||
				cylinderInquiryViewModel.Comments.Contains(filterText, StringComparison.CurrentCultureIgnoreCase) ||
				cylinderInquiryViewModel.VendorNumberAndName.Contains(filterText, StringComparison.CurrentCultureIgnoreCase) ||
				StandardItemFilterClause(cylinderInquiryViewModel.Supplier, cylinderInquiryViewModel.Part, string.Empty, filterText);
		}

		/// <summary>
		/// Given three strings and a FilterText, check if the given strings 'meet' the provided filter text
		/// </summary>
		/// <param name="itemSupplier"></param>
		/// <param name="itemPart"></param>
		/// <param name="itemDescription"></param>
		/// <param name="filterText"></param>
		/// <returns></returns>
		public static bool StandardItemFilterClause(string itemSupplier, string itemPart, string itemDescription,
			string filterText)
		{
			var supplierFilter = filterText;
			var partFilter = string.Empty;

			// Check whether the SupplierPart filter has the formatted form
			// This can be done because the DataFormatter guarantees that:
			// - the first substring is of length 3
			// - there is a space (' ')
			// - the second substring is of length 12
			if (filterText.Contains(" "))
			{
				var index = filterText.IndexOf(" ", StringComparison.Ordinal);
				supplierFilter = filterText.Substring(0, index);
				partFilter = filterText.Substring(index + 1).NullTrim();
			}

			// This first boolean expression has to do with suppliers and parts
			// The 2nd and 3rd part is for general text matching
			return DataFormatter.FormatSupplierPart(itemSupplier, itemPart).StartsWith(DataFormatter.FormatSupplierPart(supplierFilter, partFilter), StringComparison.CurrentCultureIgnoreCase) ||
				(itemSupplier.Trim() + itemPart.Trim()).StartsWith(filterText, StringComparison.CurrentCultureIgnoreCase) ||
				itemDescription.Contains(filterText, StringComparison.CurrentCultureIgnoreCase) ||
				itemPart.Contains(filterText, StringComparison.CurrentCultureIgnoreCase);
		}
	}
}
