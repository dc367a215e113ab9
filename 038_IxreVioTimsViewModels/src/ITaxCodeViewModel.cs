/*
 * Declares a selectable row for a TaxCode with its Guid ID, code and description. IsDefault is the
 * only writable flag.
 */
using System;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.ViewModels
{
	public interface ITaxCodeViewModel : ISelectableViewModel
	{
		string Code { get; }
		string Description { get; }
		bool IsDefault { get; set; }
		TaxCode TaxCode { get; }
		Guid TaxCodeId { get; }
	}
}
