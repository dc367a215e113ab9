/*
 * Declares a selectable summary row with the same cylinder balance strings as
 * ICylinderCurrentViewModel. It can also stand for an item, a rental group or a tag ID, as the
 * IsItem, IsRentalGroup and IsTagId flags report.
 */
using IxreVio.MobileCore.ViewModels;
using GalaSoft.MvvmLight.Command;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.ViewModels
{
	public interface ICylinderSummaryViewModel : ISelectableViewModel
	{
		/// <summary>
		/// Typed as object, so callers cast it to whichever model the row wraps.
		/// </summary>
		object BackingObject { get; }
		string BeginningBalance { get; }
		bool CanCylinderBeSelected { get; }
		string Contested { get; }
		string CustomerOwned { get; }
		string EndingBalance { get; }
		string FormattedSupplierPart { get; }
		string FormattedSupplierPartUpper { get; }
		bool IsItem { get; }
		bool IsRentalGroup { get; }
		bool IsTagId { get; }
		string ItemDescription { get; }
		string Leases { get; }
		RelayCommand<object> ListItemTappedCommand { get; set; }
		string MethodRate { get; }
		string NetBalance { get; }
		string Part { get; }
		string RentalGroup { get; }
		string RentalGroupDescription { get; }
		string RentalMethod { get; }
		string RentalRate { get; }
		string Returns { get; }
		string Ships { get; }
		string Supplier { get; }
		string TagId { get; }
	}
}
