/*
 * A staged cylinder scan paired with a cylinder: IsMatched is fixed true and IsMatchInProgress
 * fixed false. Built from an existing scan, it copies that scan's ID, ShipOrReturn and Type
 * unchanged. Built from a barcode, it sets Type to Matched. Type lives in its own field here, so
 * the override both reads and writes it.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Models
{
    public class StagedCylinderMatchedScan : BaseStagedCylinderScan
    {
		#region Fields
		private int mType;
		#endregion

		#region Constructors
		public StagedCylinderMatchedScan(IStagedCylinderScan scan, Cylinder cylinder) : base(scan.Barcode)
		{
			Cylinder = cylinder;
			mType = scan.Type;
			Id = scan.Id;
			ShipOrReturn = scan.ShipOrReturn;
		}

		public StagedCylinderMatchedScan(string barcode, Cylinder cylinder) : base(barcode)
		{
			Cylinder = cylinder;
			mType = (int)StagedCylinderScanStateType.Matched;
        }
		#endregion

		#region Property Definitions
		public override bool IsMatched => true;

		public override bool IsMatchInProgress => false;

		public override int Type { get => mType; set => mType = value; }
		#endregion
	}
}
