/*
 * Event data naming which tracking-info update happened and whether it concerns the ship or return
 * side.
 */
using IxreVio.MobileCore.Models.Enums;
using System;

namespace IxreVio.Tims.ViewModels
{
    public class TrackingInfoUpdateEventArgs : EventArgs
    {
        public ShipOrReturn ShipOrReturn { get; set; }
        public TrackingInfoUpdateType UpdateEventType { get; set; }
    }
}
