/*
 * A staged cylinder scan reported as not matched, though it may still hold a cylinder.
 * IsMatchInProgress is true only while Type equals the InProgress state. The constructors take a
 * bare barcode, copy ID, ShipOrReturn and Type from an existing scan, or take an explicit ID and
 * ShipOrReturn. In that last case the barcode is read from the cylinder, so a null cylinder
 * throws.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Enums;
using System;

namespace IxreVio.MobileCore.Models
{
    public class StagedCylinderUnmatchedScan : BaseStagedCylinderScan
    {
		#region Constructors
		public StagedCylinderUnmatchedScan(string barcode) :  base(barcode)
        {
        }

        public StagedCylinderUnmatchedScan(IStagedCylinderScan scan, Cylinder cylinder) : base(scan.Barcode)
		{
			Cylinder = cylinder;
			Id = scan.Id;
			ShipOrReturn = scan.ShipOrReturn;
			Type = scan.Type;
		}

		public StagedCylinderUnmatchedScan(Guid id, Cylinder cylinder, ShipOrReturn shipOrReturn) : base(cylinder.Barcode)
		{
			Cylinder = cylinder;
			Id = id;
			ShipOrReturn = shipOrReturn;
		}
		#endregion

		#region Property Definitions
		public override bool IsMatched => false;

		public override bool IsMatchInProgress => Type == (int)StagedCylinderScanStateType.InProgress;
		#endregion
	}
}
