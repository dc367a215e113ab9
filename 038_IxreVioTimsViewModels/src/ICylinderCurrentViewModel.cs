/*
 * Declares a selectable list-row contract over a CylinderCurrent model. It exposes balances, ship,
 * return, lease and contested counts, rental method and rate, and supplier part data, all as
 * display strings.
 */
using IxreVio.MobileCore.ViewModels;
using GalaSoft.MvvmLight.Command;
using IxreVio.MobileCore.Core;
using IxreVio.Tims.Models;
using IxreVio.MobileCore.IocService;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.ViewModels
{
	public interface ICylinderCurrentViewModel : ISelectableViewModel
	{
		string BeginningBalance { get; }
		string Contested { get; }
		string CustomerOwned { get; }
		CylinderCurrent CylinderCurrent { get; }
		string EndingBalance { get; }
		string FormattedSupplierPart { get; }
		string FormattedSupplierPartUpper { get; }
		string ItemDescription { get; }
		string Leases { get; }
		/// <summary>
		/// This is the only settable member, so whoever hosts the row assigns the tap command.
		/// </summary>
		RelayCommand<object> ListItemTappedCommand { get; set; }
		string MethodRate { get; }
		string NetBalance { get; }
		string Part { get; }
		string RentalMethod { get; }
		string RentalRate { get; }
		string Returns { get; }
		string Ships { get; }
		string Supplier { get; }
	}
}
