/*
 * Pairs a binding name with a ShipOrReturn value for an entry.
 */
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Models
{
    public class EntryTag
	{
		public string BindingName { get; set; }
		public ShipOrReturn ShipOrReturn { get; set; }
	}
}
