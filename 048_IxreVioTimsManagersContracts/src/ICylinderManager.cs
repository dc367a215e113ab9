/*
 * Declares the cylinder calls. Searches return Result<Cylinder> or Result<List<Cylinder>>, and
 * each job (fill, transfer, transition, requalify, vendor receive and ship) returns Result<Guid>.
 * The settable LocationResult property is state held on the manager across calls rather than
 * passed to each one. Date helpers return tuples that pair an ErrorInfo with the parsed and
 * formatted values.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Location;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Managers.Contracts
{
	/// <summary>
	/// Cylinder searches and the cylinder jobs (attach tags, verify/change, fill, transfer,
	/// transition, requalify, receive from and ship to vendor).
	/// </summary>
	public interface ICylinderManager
	{
		/// <summary>
		/// A settable property, so any holder of the manager can replace the location the cylinder
		/// jobs see.
		/// </summary>
		LocationResult LocationResult { get; set; }

		Task<Result<Cylinder>> AttachTag(Cylinder cylinder);

		/// <summary>
		/// isShelfLifeRequired is a nullable bool defaulting to null, so a caller can leave it
		/// unset as well as pass true or false.
		/// </summary>
		DateTime CalculateDatePickerInitialValue(CylinderFieldType cylinderFieldType, string date, bool? isShelfLifeRequired = null);

		Task<Result<Guid>> Fill(Cylinder cylinder, int quantity);

		void FillRetainedValues(Cylinder lastTaggedCylinder, Cylinder cylinder);

		/// <summary>
		/// quantity defaults to 1, so calling with only a cylinder receives a single unit.
		/// </summary>
		Task<Result<Guid>> ReceiveFromVendor(Cylinder cylinder, int quantity = 1);

		Task<Result<List<ReplenishQuantity>>> ReplenishQuantities(List<ReplenishQuantity> replenishQuantities, InventoryAuditTransactionType transactionType);

		Task<Result<Guid>> Requalify(Guid locationId, DateTime retestDate, Guid cylinderId, CylinderWorkflowState workFlow);

		/// <summary>
		/// The optional bools come in the order includeHistory then lockCylinder, which is the
		/// reverse of SearchCylindersByTagId; named arguments keep them from being swapped.
		/// </summary>
		Task<Result<List<Cylinder>>> SearchCylindersByManufacturer(string manufacturersCode, string manufacturersSerialNumber, bool includeHistory = false, bool lockCylinder = false);

		Task<Result<Cylinder>> SearchCylindersByTagId(string tagId, bool lockCylinder = false, bool includeHistory = false);

		Task<Result<Guid>> ShipToVendor(Cylinder cylinder, DateTime dateSentToVendor);

		Task<Result<Guid>> Transfer(Guid locationId, decimal? truckNumber, Guid cylinderId, CylinderWorkflowState workFlow);

		Task<Result<Guid>> Transition(Guid cylinderId, Guid locationId, CylinderWorkflowState cylinderWorkflowState);

		Task<Result<Cylinder>> TrySearchForCylinderUsingTagId(string tagId);

		Task<Result<Cylinder>> UpdateCylinder(Cylinder cylinder);

		(ErrorInfo errorInfo, DateTime? lotExpirationDate, string formattedDate) ValidateAndFormatLotExpirationDate(string lotExpirationDate);

		(ErrorInfo errorInfo, DateTime parsedShelfDate, string formattedDate) ValidateAndFormatShelfLifeDate(string shelfLifeDate, bool isShelfLifeDateRequired);
	}
}
