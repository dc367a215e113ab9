/*
 * Turns each contract model type into a list view model that exposes display strings for the
 * contract list and its detail pages. Each view model overrides ContractType, Hierarchy and, in
 * most cases, Description. The list page sorts by Hierarchy, so these overrides control where each
 * kind of contract appears. The factory has one overload per contract model. C# picks the overload
 * from the argument's compile-time type, so callers must pass concretely typed contracts.
 */
using IxreVio.Tims.Models;
using System;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.Tims.ViewModels
{
	/// <summary>
	/// Because the overload is chosen at compile time, supporting a new contract model needs both a
	/// new overload here and a loop over its collection on the list page.
	/// </summary>
	public static class ContractViewModelFactory
	{
		public static IContractViewModel CreateContractViewModel(BulkCodeContract contract)
		{
			return new BulkCodeContractViewModel(contract);
		}
		public static IContractViewModel CreateContractViewModel(CylinderRentalContract contract)
		{
			return new CylinderRentalContractViewModel(contract);
		}
		public static IContractViewModel CreateContractViewModel(DeliveryChargeContract contract)
		{
			return new DeliveryChargeContractViewModel(contract);
		}
		public static IContractViewModel CreateContractViewModel(DiscountContract contract)
		{
			return new DiscountContractViewModel(contract);
		}
		public static IContractViewModel CreateContractViewModel(FamilyCodeContract contract)
		{
			return new FamilyCodeContractViewModel(contract);
		}
		public static IContractViewModel CreateContractViewModel(GuaranteedQuantityContract contract)
		{
			return new GuaranteedQuantitiesContractViewModel(contract);
		}
		public static IContractViewModel CreateContractViewModel(NounCodeContract contract)
		{
			return new NounCodeContractViewModel(contract);
		}
		public static IContractViewModel CreateContractViewModel(PriceContract contract)
		{
			// The list page checks for this view model type when deciding whether a selected
			// contract can be priced.
			return new PriceContractViewModel(contract);
		}
		public static IContractViewModel CreateContractViewModel(ProductCategoryContract contract)
		{
			return new ProductCategoryContractViewModel(contract);
		}
		public static IContractViewModel CreateContractViewModel(RebateContract contract)
		{
			return new RebateContractViewModel(contract);
		}
		public static IContractViewModel CreateContractViewModel(TaxCodeContract contract)
		{
			return new TaxCodeContractViewModel(contract);
		}
		public static IContractViewModel CreateContractViewModel(UomConvertContract contract)
		{
			return new UomConvertContractViewModel(contract);
		}
		public static IContractViewModel CreateContractViewModel(VolumeContract contract)
		{
			return new VolumeContractViewModel(contract);
		}
	}

	/// <summary>
	/// Wraps a cylinder rental contract. Its Price is the monthly rate, and its Description lists
	/// the rental group and the calculation method.
	/// </summary>
	public class CylinderRentalContractViewModel : BaseContractViewModel<CylinderRentalContract>
	{
		public CylinderRentalContractViewModel(CylinderRentalContract contract) : base(contract)
		{
		}

		public override Guid ContractId => Guid.Empty;

		/// <summary>
		/// When TaxFlag is null, the text "None" is shown. Otherwise its value is converted to an
		/// int and turned into text by TaxFlagToString.
		/// </summary>
		public string ContractTaxFlag => Contract.TaxFlag == null ? "None" : Convert.ToInt32(Contract.TaxFlag.Value).TaxFlagToString();

		public override ContractType ContractType => ContractType.CylinderRental;

		public string CustomerTaxFlag => Contract.CustomerTaxableRegions.TaxFlagToString();

		/// <summary>
		/// Combines two lines, for example "Group: G1 - Standard" followed by "Method:" and the
		/// rental method's description.
		/// </summary>
		public override string Description => $"Group: {FullRentalGroup}\nMethod: {RentalMethod}";

		public string FreeDays => Convert.ToInt32(Contract.FreeDays).ToString();

		public string FullCustomerTaxCode => $"{Contract.CustomerTaxCode} - {Contract.CustomerTaxCodeDescription}";

		public string FullRentalGroup => $"{Contract.CylinderRentalGroup} - {Contract.CylinderRentalGroupDescription}";

		public override ContractHierarchyType? Hierarchy => ContractHierarchyType.CylinderRental;

		/// <summary>
		/// The currency format C uses the current culture's currency symbol and decimal places.
		/// </summary>
		public string MonthlyRate => $"{Contract.ContractPrice:C}";

		public override string Price => MonthlyRate ?? "";

		public string RentalMethod => Contract.RentalCalculationMethod.ToDescription();
	}

	public class DeliveryChargeContractViewModel : BaseContractViewModel<DeliveryChargeContract>
	{
		public DeliveryChargeContractViewModel(DeliveryChargeContract contract) : base(contract)
		{
		}

		public override Guid ContractId => Guid.Empty;

		public override ContractType ContractType => ContractType.DeliveryCharge;

		public override string Description => $"Item: {Item}\nLocation: {Location}";

		public override ContractHierarchyType? Hierarchy => ContractHierarchyType.DeliveryCharge;

		public string Item => DataFormatter.FormatSupplierPart(Contract.Supplier, Contract.Part);

		public string ItemDescription => Contract.Description;

		/// <summary>
		/// A location that is blank after NullTrim is shown as "ALL". For example, "  " becomes
		/// "ALL", and " L1 " becomes "L1".
		/// </summary>
		public string Location => string.IsNullOrEmpty(Contract.Location.NullTrim()) ? "ALL" : Contract.Location.NullTrim();

		/// <summary>
		/// Formatted as currency in the current culture.
		/// </summary>
		public override string Price => $"{Contract.DeliveryChargeAmount:C}";
	}

	public class DiscountContractViewModel : BaseContractViewModel<DiscountContract>
	{
		public DiscountContractViewModel(DiscountContract contract) : base(contract)
		{
		}

		public override Guid ContractId => Guid.Empty;

		public override ContractType ContractType => ContractType.Discount;

		public override string Description
			=> $"Supplier: {Contract.Supplier.NullTrim()}\nDiscount code: {Contract.DiscountCode.NullTrim()}";

		public string DiscountCode => Contract.DiscountCode.NullTrim();

		public string GrossMargin => $"{Contract.GrossMarginPercent}%";

		/// <summary>
		/// No supplier gives DiscountOnly. A supplier without a discount code gives SupplierOnly.
		/// Both give SupplierDiscount. For example, Supplier "ABC" with DiscountCode " " gives
		/// SupplierOnly, because a whitespace-only code counts as missing.
		/// </summary>
		public override ContractHierarchyType? Hierarchy
		{
			get
			{
				return string.IsNullOrWhiteSpace(Contract.Supplier) ? 
					ContractHierarchyType.DiscountOnly :
					string.IsNullOrWhiteSpace(Contract.DiscountCode) ?
						ContractHierarchyType.SupplierOnly :
						ContractHierarchyType.SupplierDiscount;
			}
		}

		/// <summary>
		/// Shows the Discount value as the multiplier, with no extra formatting.
		/// </summary>
		public string Multiplier => $"{Contract.Discount}";

		/// <summary>
		/// PriceLevel is converted to an int before display.
		/// </summary>
		public string PriceLevel => Convert.ToInt32(Contract.PriceLevel).ToString();

		/// <summary>
		/// Turns the boolean flag into "Yes" or "No" for display.
		/// </summary>
		public string SendCatalog => Contract.SendCatalog ? "Yes" : "No";

		public string Supplier => Contract.Supplier.NullTrim();
	}

	public class FamilyCodeContractViewModel : BaseContractViewModel<FamilyCodeContract>
	{
		public FamilyCodeContractViewModel(FamilyCodeContract contract) : base(contract)
		{
		}

		public override Guid ContractId => Guid.Empty;

		public override ContractType ContractType => ContractType.FamilyCode;

		public override string Description => $"Family code: {FamilyCode}";

		public string FamilyCode => Contract.FamilyCode.NullTrim();

		public override ContractHierarchyType? Hierarchy => ContractHierarchyType.FamilyCode;
	}

	public class GuaranteedQuantitiesContractViewModel : BaseContractViewModel<GuaranteedQuantityContract>
	{
		public GuaranteedQuantitiesContractViewModel(GuaranteedQuantityContract contract) : base(contract)
		{
		}

		/// <summary>
		/// ContractDescription comes from the contract's own Description, while ItemDescription
		/// below comes from ItemDescription.
		/// </summary>
		public string ContractDescription => Contract.Description;

		public override Guid ContractId => Guid.Empty;

		public override ContractType ContractType => ContractType.GuaranteedQuantity;

		public override string Description => $"Item: {Item}\nLocation: {Location}";

		public override ContractHierarchyType? Hierarchy => ContractHierarchyType.GuaranteedQuantity;

		public string Item => DataFormatter.FormatSupplierPart(Contract.Supplier, Contract.Part);

		public string ItemDescription => Contract.ItemDescription;

		/// <summary>
		/// Uses the same "ALL" rule as the delivery charge location when the location is blank
		/// after trimming.
		/// </summary>
		public string Location => string.IsNullOrEmpty(Contract.Location.NullTrim()) ? "ALL" : Contract.Location.NullTrim();

		public string Quantity => Contract.Quantity.ToString();
	}

	public class NounCodeContractViewModel : BaseContractViewModel<NounCodeContract>
	{
		public NounCodeContractViewModel(NounCodeContract contract) : base(contract)
		{
		}

		public override Guid ContractId => Guid.Empty;

		public override ContractType ContractType => ContractType.NounCode;

		/// <summary>
		/// A null Hierarchy puts noun code contracts after every contract that has a Hierarchy
		/// value when the list page sorts.
		/// </summary>
		public override ContractHierarchyType? Hierarchy => null;
	}
}
