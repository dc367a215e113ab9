/*
 * Presents a cylinder order line whose cylinders are tracked one at a time by tag ID, with each
 * tag held as a tracking entry of quantity 1. The constructor turns the line's stored gas serial
 * numbers into entries that are already valid. Tags added later are checked by the verify callback
 * against a cylinder search and marked valid or invalid. Ship and return counts, volume, and
 * whether volume may be typed are all worked out from the valid entries rather than stored. Save
 * writes the valid entries back to the order line's serial list and cylinder counts. Validate runs
 * after construction, deletion, verification and saving, and turns missing tags, unacknowledged
 * tags and a missing pickup reason code into the line's validation state.
 */
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace IxreVio.Tims.ViewModels
{
    public class OrderLineViewModelCylinderSerialTracked : OrderLineViewModelCylinder
    {
        public OrderLineViewModelCylinderSerialTracked(OrderLine orderline)
            : base(orderline)
        {
            SetValidationLevel(true);
            
            if (orderline.GasSerialNumbers.HasData())
            {
                foreach (var incomingSerial in orderline.GasSerialNumbers)
                {
                    // Each stored serial becomes one entry of quantity 1, so one entry stands for
                    // one cylinder and keeps its ship or return direction.
                    var viewModel = OrderLineViewModelFactory.CreateTrackingInformationViewModel(orderline,
                        new TrackingInformation
                        {
                            PrimaryIdentifier = incomingSerial.GasSerialNumber,
                            Quantity = 1,
                            ShipOrReturn = incomingSerial.ShipOrReturnItem
                        });
                    // The stored record is flagged as needing volume when the gas volume varies or
                    // the volume is carried in the quantity, and it takes the line's volume
                    // decimals, so both travel in its serialized form.
                    incomingSerial.IsVolumeRequired = orderline.IsVariableVolumeGas ||
                                                      orderline.IsVolumeInQuantity;
                    incomingSerial.DecimalsInVolume = DecimalsInVolume;

                    // The record is kept as compact JSON, and DefaultValueHandling.Ignore leaves
                    // out fields that hold default values such as false or zero.
                    viewModel.BackingObject = JsonConvert.SerializeObject(incomingSerial, Formatting.None, new JsonSerializerSettings
                    {
                        DefaultValueHandling = DefaultValueHandling.Ignore
                    });

                    // Stored serials are marked valid straight away, without a cylinder search.
                    viewModel.ValidityState = TrackingInfoValidityState.IsValid;
                    // The private add wires the callbacks without raising AllowVolumeEntry during
                    // construction.
                    _AddTrackingInfoViewModel(viewModel);
                }
            }
            
            // Validate runs once, after all loaded entries exist, so the first state reflects the
            // stored tags.
            Validate();
        }

        public override bool AllowVolumeEntry
        {
            // Volume may be typed for a customer-owned line, or while no entry is valid. Once one
            // tag is valid, the Volume getter sums the tags instead.
            get { return OrderLine.IsCustomerOwned || !TrackingInformationViewModels.Any(vm => vm.ValidityState == TrackingInfoValidityState.IsValid); }
        }

        public override string BarcodeScanningImage
        {
            get
            {
                return "StageCylindersCircle.svg";
            }
        }

        public override bool CanCollectTrackingInformation
        {
            get 
            { 
                // Tags are collected only outside Order mode, never for a quote, and not while the
                // current order is a new warehouse transfer.
                return OrderLine.MobileOrderMode != MobileOrderMode.Order && !OrderLine.IsQuote &&
                       !CurrentOrder.Instance.IsNewWarehouseTransfer();
            }
        }

        public override bool CanEditShipReturns
        {
            get { return false; }
        }

        public override ShipOrReturn CylinderShipReturn
        {
            get { return ShipOrReturn.ShipAndReturn; }
        }

        public override bool HasTrackingInformation { get { return !OrderLine.IsQuote; } }

        public override bool IsCustomerOwned
        {
            get { return OrderLine.IsCustomerOwned; }
            set
            {
                OrderLine.IsCustomerOwned = value;
                // AllowVolumeEntry reads IsCustomerOwned, so bound views are told to read it
                // again.
                RaisePropertyChanged(() => AllowVolumeEntry);
            }
        }
        
        public override bool IsSerialTracked
        {
            get
            {
                return true;
            }
        }
        
        public override bool IsVolumeRequired
        {
            get { return OrderLine.IsVariableVolumeGas; }
        }

        public override string QuantityOrdered
        {
            // The getter formats the order line's number with DecimalsInQuantity, and the setter
            // leaves the handling of typed text to the base class.
            get { return OrderLine.QuantityOrdered.ToString(DecimalsInQuantity, string.Empty, string.Empty); }
            set
            {
                base.QuantityOrdered = value;
            }
        }

        public override string Returns
        {
            // Only valid return entries are counted, so unverified or refused tags don't show. The
            // empty setter drops typed values, so the count changes only as entries change.
            get { return TrackingInformationViewModels.Count(trackingInfo => trackingInfo.ShipOrReturn == ShipOrReturn.Return && trackingInfo.ValidityState == TrackingInfoValidityState.IsValid).ToString(); }
            set {}
        }

        public override ShipOrReturn ShipOrReturn
        {
            // Serial lines always report Ship and ignore any assignment.
            get { return ShipOrReturn.Ship; }
            set {}
        }

        public override string Ships
        {
            get
            {
                // Counts valid ship entries the same way: 4 ship entries of which 3 are valid show
                // "3".
                return TrackingInformationViewModels.Count(trackingInfo => trackingInfo.ShipOrReturn == ShipOrReturn.Ship && trackingInfo.ValidityState == TrackingInfoValidityState.IsValid)
                    .ToString();
            }
            set {}
        }

        public override bool TrackingInformationDependsOnQuantity { get { return true; } }

        public override string Volume
        {
            get
            {
                // With no valid tag, the line's own volume is shown; otherwise the valid tags'
                // volumes are summed, for example 3 valid tags of 50 give 150.
                if (!TrackingInformationViewModels.Any(vm => vm.ValidityState == TrackingInfoValidityState.IsValid))
                {
                    return OrderLine.Volume.ToStringUsingDecimalPlaces(DecimalsInVolume);
                }
                return TrackingInformationViewModels.Where(vm => vm.ValidityState == TrackingInfoValidityState.IsValid).Sum(vm => vm.Volume).ToStringUsingDecimalPlaces(DecimalsInVolume);
            }
            set
            {
                // The value goes to mVolume, but the getter above never reads that field, so the
                // getter still returns the line or tag volume.
                mVolume = value;
            }
        }

        /// <summary>
        /// Add a tracking information view model.
        /// </summary>
        /// <param name="viewModel">The view model to add.</param>
        public override void AddTrackingInfoViewModel(ITrackingInfoViewModel viewModel)
        {
            _AddTrackingInfoViewModel(viewModel);
            // Notified here because a new entry can change whether any entry is valid.
            RaisePropertyChanged(() => AllowVolumeEntry);
        }

        /// <summary>
        /// Delete the tracking information.
        /// </summary>
        /// <param name="trackingInfoViewModel">The instance to delete.</param>
        public override void DeleteTrackingInformation(ITrackingInfoViewModel trackingInfoViewModel)
        {
            // Entries are matched by UniqueKey rather than by reference, and Single throws if no
            // entry, or more than one, has that key.
            var viewModel = TrackingInformationViewModels.Single(vm => vm.UniqueKey == trackingInfoViewModel.UniqueKey);
            TrackingInformationViewModels.Remove(viewModel);

            // The direction is read from the argument, which was matched to the removed entry by
            // key.
            if (trackingInfoViewModel.ShipOrReturn == ShipOrReturn.Ship)
            {
                // After a ship tag is removed, the ordered and shipped quantities are reset to the
                // remaining valid ship tags: with 3 valid ship tags, deleting one sets both to 2.
                int count = TrackingInformationViewModels.Count(vm => vm.ShipOrReturn == ShipOrReturn.Ship && vm.ValidityState == TrackingInfoValidityState.IsValid);

                OrderLine.QuantityOrdered = count;
                OrderLine.QuantityShipped = OrderLine.QuantityOrdered;

                RaisePropertyChanged(() => Ships);
                RaisePropertyChanged(() => QuantityOrdered);
            }
            else
            {
                RaisePropertyChanged(() => Returns);
            }

            // Listeners hear of the delete before Validate runs again.
            TrackingInfoUpdatedAction(trackingInfoViewModel, TrackingInfoUpdateType.Delete);

            Validate();
            RaisePropertyChanged(() => AllowVolumeEntry);
        }

        /// <summary>
        /// Indicates if the order line has tracking information missing.
        /// </summary>
        /// <param name="shipOrReturn">Indicates to check missing ships or missing returns.</param>
        /// <returns></returns>
        public override bool IsMissingTrackingInformation(ShipOrReturn shipOrReturn)
        {
            bool isMissing = false;

            // Both checks return false for Return, so this method only ever reports ships as
            // missing.
            if (IsTrackingInfoOptional(shipOrReturn) || IsTrackingInfoRequired(shipOrReturn))
            {
                int otherDirectionValidScans = TrackingInformationViewModels.Count(vm => vm.ValidityState == TrackingInfoValidityState.IsValid && vm.ShipOrReturn != shipOrReturn);
                int validScans = TrackingInformationViewModels.Count(vm => vm.ValidityState == TrackingInfoValidityState.IsValid &&  vm.ShipOrReturn == shipOrReturn);

                if (OrderLine.IsVolumeInQuantity)
                {
                    // When the volume is carried in the quantity, one valid tag in either
                    // direction is enough.
                    isMissing = validScans == 0 && otherDirectionValidScans == 0;
                }
                else
                {
                    // Otherwise the tags must cover the ordered quantity: ordered 3 with 2 valid
                    // ship tags is missing, while ordered 0 is missing only if no valid tag exists
                    // in either direction.
                    isMissing = validScans < OrderLine.QuantityOrdered || (validScans == 0 && otherDirectionValidScans == 0);
                }
            }

            return isMissing; ;
        }

        /// <summary>
        /// Determines if the order line has too many tracking infomation required.
        /// </summary>
        /// <param name="shipOrReturn">Indicates to check on ships or returns.</param>
        /// <returns></returns>
        public bool IsTooManyTrackingInformation(ShipOrReturn shipOrReturn)
        {
            // Compares valid tags in one direction with the ordered quantity: ordered 2 with 3
            // valid ship tags gives true.
            return TrackingInformationViewModels.Count(vm => vm.ValidityState == TrackingInfoValidityState.IsValid && vm.ShipOrReturn == shipOrReturn) > OrderLine.QuantityOrdered;
        }

        /// <summary>
        /// Gets if the current instance requires or optionally accepts tracking information.
        /// </summary>
        /// <param name="shipOrReturn">Indicates to check the setting for ships or returns.</param>
        /// <returns></returns>
        public override bool IsTrackingInfoOptional(ShipOrReturn shipOrReturn)
        {
            // Only the two optional levels count, and only for ships.
            return shipOrReturn == ShipOrReturn.Ship && (TrackingInfoValidationLevel == TrackingInfoValidationLevel.CollectionOptionalButNotVerified ||
                    TrackingInfoValidationLevel == TrackingInfoValidationLevel.CollectionOptionalAndVerified);
        }

        /// <summary>
        /// Gets if the current instance requires or optionally accepts tracking information.
        /// </summary>
        /// <param name="shipOrReturn">Indicates to check the setting for ships or returns.</param>
        /// <returns></returns>
        public override bool IsTrackingInfoRequired(ShipOrReturn shipOrReturn)
        {
            // Only the two required levels count, and only for ships, so returns are never
            // required.
            return shipOrReturn == ShipOrReturn.Ship && (TrackingInfoValidationLevel == TrackingInfoValidationLevel.CollectionRequiredAndVerified ||
                    TrackingInfoValidationLevel == TrackingInfoValidationLevel.CollectionRequiredButNotVerified);
        }

        /// <summary>
        /// Save the tracking information
        /// </summary>
        public override void Save()
        {
            // The serial list is rebuilt from scratch, so invalid entries and entries of any other
            // type are dropped from the order line.
            var serials = new List<OrderLineGasSerialNumber>();

            foreach (ITrackingInfoViewModel info in TrackingInformationViewModels
                .Where(info => info.ValidityState == TrackingInfoValidityState.IsValid))
            {
                TrackingInfoViewModelCylinderSerial infoItem = info as TrackingInfoViewModelCylinderSerial;
                if (infoItem != null)
                {
                    serials.Add(infoItem.GasSerialNumber);
                }
            }
            OrderLine.GasSerialNumbers = serials;
            // Shipped and returned cylinder counts are taken from the new list by direction.
            OrderLine.CylindersShipped = OrderLine.GasSerialNumbers.Count(serial => serial.ShipOrReturnItem == ShipOrReturn.Ship);
            OrderLine.CylindersReturned = OrderLine.GasSerialNumbers.Count(serial => serial.ShipOrReturnItem == ShipOrReturn.Return);

            // base.Save runs after the order line holds the new serials, and Validate then checks
            // against the saved list.
            base.Save();
            Validate();
        }
        
        /// <summary>
        /// Validate the order line and it's tracking information.
        /// </summary>
        /// <returns></returns>
        public sealed override ValidationResult Validate()
        {
            var result = new ValidationResult { IsValid = true, Message = new List<string>() };

            bool invalidState = false;
            bool warningState = false;

            // The state is reset to Valid first, so the line ends Invalid or Warning only if this
            // run finds a reason.
            ValidationState = OrderLineValidationState.Valid;

            bool missingInformation = IsMissingTrackingInformation(ShipOrReturn.Ship);
            // Missing tags make the line invalid only at a required level. At an optional level
            // they only set MissingTrackingInformation.
            if (missingInformation && IsTrackingInfoRequired(ShipOrReturn.Ship))
            {
                invalidState = true;
                result.Message.Add("Missing required tag IDs");
            }
            else if (OrderLine.MobileOrderMode != MobileOrderMode.Order)
            {
                // This check runs only outside Order mode and only when the required-tags check
                // did not fire. It reads the order line's saved serials, not the entries on
                // screen.
                if (OrderLine.GasSerialNumbers.Any(serial => serial.RequiresAcknowledgement))
                {
                    invalidState = true;
                    result.Message.Add("Existing tags require acknowledgement");
                }
            }

            // Set at every level, so views can show missing tags even when collection is optional.
            MissingTrackingInformation = missingInformation;

            // Make sure there is a pickup reason code
            if (string.IsNullOrEmpty(OrderLine.PickupReasonCode.NullTrim()))
            {
                if (PickupReasonCodeRequirement == PickupReasonCodeRequirement.Needed)
                {
                    invalidState = true;
                    result.Message.Add("Missing pickup reason code");
                }
                else if (PickupReasonCodeRequirement == PickupReasonCodeRequirement.Optional)
                {
                    warningState = true;
                }
            }

            // Invalid wins over a warning. A warning sets ValidationState only, leaving
            // result.IsValid true and adding no message.
            if (invalidState)
            {
                result.IsValid = false;
                ValidationState = OrderLineValidationState.Invalid;
            }
            else if (warningState)
            {
                ValidationState = OrderLineValidationState.Warning;
            }

            return result;
        }

        private void _AddTrackingInfoViewModel(ITrackingInfoViewModel viewModel)
        {
            // Delete and verify requests from an entry call back into this instance, and the entry
            // takes on the line's validation level.
            viewModel.DeleteAction = _DeleteTrackingInformation;
            viewModel.VerifyAction = _VerifyTrackingInformation;
            viewModel.ValidationLevel = TrackingInfoValidationLevel;

            TrackingInformationViewModels.Add(viewModel);
        }

        private void _DeleteTrackingInformation(ITrackingInfoViewModel trackingInfoViewModel)
        {
            // Nothing is removed until the user answers yes and AcceptAction calls the public
            // delete.
            DialogManager.Show(new DialogQuestion
            {
                IsYesNoAlert = true,
                Title = "Delete Tag ID",
                Message = $"Are you sure you want to delete tag ID: {trackingInfoViewModel.PrimaryIdentifier} ?",
                AcceptAction = () => DeleteTrackingInformation(trackingInfoViewModel)
            });
        }

        /// <summary>
        /// async void because it is assigned as the tracking view model's VerifyAction callback; a
        /// tag on file becomes valid, an unknown one is refused with the search's message.
        /// </summary>
        private async void _VerifyTrackingInformation(ITrackingInfoViewModel viewModel)
        {
            // The typed tag ID is looked up among known cylinders, and this method continues after
            // the search completes.
            var result = await mCylinderManager.Value.SearchCylindersByTagId(viewModel.PrimaryIdentifier);
            // A tag counts as found only when the search succeeded and returned a cylinder.
            if (result.Success && result.Value != null)
            {
                // Save writes each valid entry's serial record, so the found cylinder fills it.
                viewModel.BackingObject = JsonConvert.SerializeObject(new OrderLineGasSerialNumber
                {
                    GasSerialNumber = result.Value.Barcode,
                    ShipOrReturnItem = viewModel.ShipOrReturn,
                    Volume = result.Value.CylinderVolume
                });
                viewModel.ValidityState = TrackingInfoValidityState.IsValid;
                // Listeners are told the entry is now verified.
                TrackingInfoUpdatedAction(viewModel, TrackingInfoUpdateType.Verified);
            }
            else
            {
                // The search's own message is shown to explain the refusal.
                DialogManager.Show(new DialogMessage
                {
                    ButtonAcceptText = "OK",
                    Message = result.Message,
                    Title = "Tag ID Validation"
                });

                // An invalid entry is left out of Ships, Returns, Volume and Save.
                viewModel.ValidityState = TrackingInfoValidityState.Invalid;
            }

            // Validate runs after either outcome, once the awaited search is done.
            Validate();
        }

        /// <summary>
        /// The cylinder manager is used only by the verify callback, through its Value.
        /// </summary>
        private readonly LazyDependency<ICylinderManager> mCylinderManager = new LazyDependency<ICylinderManager>();
    }
}
