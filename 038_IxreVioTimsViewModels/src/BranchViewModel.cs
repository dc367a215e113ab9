/*
 * Wraps a Branch for display, passing its fields through read-only and building a "code -
 * description" label. When the base comparison reports a tie, sorting falls back to a
 * current-culture comparison of branch codes.
 */
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class BranchViewModel : BaseViewModel
    {
		public BranchViewModel(Branch branch)
		{
			Branch = branch;
		}

        public string AddProspectBranchDescription => BranchCode + " - " + Description;
        public Branch Branch { get; }
        public string BranchCode => Branch.BranchCode;
        public int DefaultPickingTicketPrinterNumber => Branch.DefaultPickingTicketPrinterNumber;
        public string Description => Branch.Description;
        public FormAddress FormAddress => Branch.FormAddress;
        public Merchant Merchant => Branch.Merchant;

        public override int CompareTo(object obj)
        {
            var compareResult = base.CompareTo(obj);
            if (compareResult == 0)
            {
                // The cast throws if obj is not a BranchViewModel. It is only reached when the
                // base comparison returned 0.
                var other = (BranchViewModel)obj;
                compareResult = string.Compare(BranchCode, other.BranchCode, System.StringComparison.CurrentCulture);
            }
            return compareResult;
        }
    }
}
