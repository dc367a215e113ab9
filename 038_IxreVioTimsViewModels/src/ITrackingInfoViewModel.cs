/*
 * Declares one piece of tracking information on an order line, identified by a Guid UniqueKey. It
 * holds primary and secondary identifiers, quantity, volume, validity and validation level. It
 * also has settable DeleteAction and VerifyAction callbacks that receive the view model itself.
 */
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Models;
using System;

namespace IxreVio.Tims.ViewModels
{
	public interface ITrackingInfoViewModel
	{
		string BackingObject { get; set; }
		bool CanBeDeleted { get; }
		bool CanEditQuantities { get; }
		Action<ITrackingInfoViewModel> DeleteAction { get; set; }
		string DisplayString { get; }
		string ExtendedDisplayString { get; }
		bool InWarningState { get; }
		string PrimaryIdentifier { get; set; }
		/// <summary>
		/// Quantity is a string while QuantityAvailable is a nullable decimal, so callers must
		/// handle a null available amount.
		/// </summary>
		string Quantity { get; set; }
		decimal? QuantityAvailable { get; set; }
		string SecondaryDisplayString { get; }
		string SecondaryIdentifier { get; set; }
		ShipOrReturn ShipOrReturn { get; set; }
		/// <summary>
		/// Fully qualified to pick the MobileCore enum, since both model namespaces are imported.
		/// </summary>
		MobileCore.Models.Enums.TrackingInfoType TrackingInfoType { get; }
		Guid UniqueKey { get; }
		TrackingInfoValidationLevel ValidationLevel { get; set; }
		TrackingInfoValidityState ValidityState { get; set; }
		TrackingInformation TrackingInformation { get; set; }
		Action<ITrackingInfoViewModel> VerifyAction { get; set; }
		decimal Volume { get; }

		void Delete();
		bool IsRequired();
		void RevertQuantity();
		string ToPlaceholderString();
		string ToSecondaryPlaceholderString();
		void Verify();
	}
}
