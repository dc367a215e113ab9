using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Wraps a sales territory for the territories list and the prospect page.
    /// </summary>
    public class TerritoryViewModel : BaseViewModel
    {
        public TerritoryViewModel(Territory territory)
        {
            Territory = territory;
        }

        /// <summary>
        /// Example: number "N1" and description "North" give "N1 - North".
        /// </summary>
        public string AddProspectTerritoryDescription => TerritoryNumber + " - " + Description;
        public string Description => Territory.Description;
        public Territory Territory { get; }
        public string TerritoryNumber => Territory.TerritoryNumber;

        public override int CompareTo(object obj)
        {
            var compareResult = base.CompareTo(obj);
            return compareResult != 0 ? compareResult : string.Compare(TerritoryNumber, ((TerritoryViewModel)obj).TerritoryNumber, System.StringComparison.CurrentCulture);
        }
    }
}
