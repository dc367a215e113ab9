/*
 * Declares the cylinder lifecycle operations on the Cylinder model. State and movement calls
 * (Fill, ReceiveFromVendor, Requalify, ShipToVendor, Transfer, Transition) return only a Guid,
 * while AttachTag and UpdateCylinder return a Cylinder and SearchCylinders returns a list.
 * ReplenishQuantities alone takes the generic Request wrapper.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using ReplenishQuantity = IxreVio.Tims.Models.ReplenishQuantity;

namespace IxreVio.Tims.ServiceProxies.Contracts
{
    public interface ICylindersServiceProxy
    {
        Task<Result<Cylinder>> AttachTag(Cylinder cylinder);      

        Task<Result<Guid>> Fill(Cylinder cylinder);

        Task<Result<Guid>> ReceiveFromVendor(Cylinder cylinder);

        Task<Result<List<ReplenishQuantity>>> ReplenishQuantities(Request<ReplenishQuantity> request);

        Task<Result<Guid>> Requalify(Cylinder cylinder);

        Task<Result<List<Cylinder>>> SearchCylinders(Cylinder cylinder);

        Task<Result<Guid>> ShipToVendor(Cylinder cylinder);
        
        Task<Result<Guid>> Transfer(Cylinder cylinder);

        Task<Result<Guid>> Transition(Cylinder cylinder);

        Task<Result<Cylinder>> UpdateCylinder(Cylinder cylinder);
    }
}
