/*
 * Event data for a quantity change, saying whether it was forced and whether it concerns the ship
 * or return side.
 */
using IxreVio.MobileCore.Models.Enums;
using System;

namespace IxreVio.Tims.ViewModels
{
    public class QuantityChangedEventArgs : EventArgs
    {
        #region Public Properties

        public bool IsForced { get; set; }

        public ShipOrReturn ShipOrReturn { get; set; }

        #endregion Public Properties
    }
}
