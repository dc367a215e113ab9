/*
 * Selectable, comparable list item wrapping a PickupReason with its code and description, plus a
 * string property named ToString.
 */
using System;
using IxreVio.MobileCore.Models;

namespace IxreVio.MobileCore.ViewModels.Contracts
{
    public interface IPickupReasonViewModel : ISelectableViewModel, IComparable
    {
        string Code { get; }
        string Description { get; }
        PickupReason PickupReason { get; }
        string ToString { get; }
    }
}
