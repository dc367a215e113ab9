/*
 * Gas, Hardgood and Rental take 0 to 2; Total is pinned at 99999, staying after any category
 * inserted before it.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.Models
{
    public enum OrderHistorySummaryType
    {
        [DescriptionAttribute("Gas")]
        Gas,
        [DescriptionAttribute("Hardgood")]
        Hardgood,
        [DescriptionAttribute("Rental")]
        Rental,
        [DescriptionAttribute("Total")]
        Total = 99999
    }
}
