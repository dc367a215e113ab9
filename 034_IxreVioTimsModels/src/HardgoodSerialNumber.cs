/*
 * Wraps one hardgood serial number string for a location's list.
 */
namespace IxreVio.Tims.Models
{
	public class HardgoodSerialNumber
	{
		public string SerialNumber { get; set; }
	}
}
