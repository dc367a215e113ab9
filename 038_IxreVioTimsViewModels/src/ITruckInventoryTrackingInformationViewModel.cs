/*
 * Declares a selectable tracking-info row for truck inventory. It has primary and secondary
 * identifiers with display forms, a delete command, and a settable DeleteAction callback that
 * receives the row.
 */
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;
using GalaSoft.MvvmLight.Command;
using System;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.ViewModels
{
	public interface ITruckInventoryTrackingInformationViewModel : ISelectableViewModel
	{
		bool CanBeAddedToOrder { get; set; }
		Action<ITruckInventoryTrackingInformationViewModel> DeleteAction { get; set; }
		TimsRelayCommand DeleteCommand { get; }
		string DeleteIdentifierText { get; }
		string Description { get; set; }
		string Latitude { get; set; }
		string Longitude { get; set; }
		string PrimaryIdentifier { get; }
		string PrimaryIdentifierToDisplayString { get; }
		string SecondaryIdentifier { get; }
		string SecondaryIdentifierToDisplayString { get; }
		ShipOrReturn ShipOrReturn { get; }
		UnitOfMeasure UnitOfMeasure { get; set; }

		void Delete();
		/// <summary>
		/// Returns object, so callers cast the backing tracking record to its concrete type.
		/// </summary>
		object GetTrackingInfoBacking();
		void SetWarningDescription();
	}
}
