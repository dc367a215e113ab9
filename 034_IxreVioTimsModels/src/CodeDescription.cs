/*
 * A code paired with its description text, used for ProductCategory.
 */
using IxreVio.MobileCore.Models;

namespace IxreVio.Tims.Models
{
	public class CodeDescription
	{
		public string Code { get; set; }

		public string Description { get; set; }
	}
}
