/*
 * Sales territory with its number and description.
 */
namespace IxreVio.Tims.Models
{
    public class Territory
    {
        public string Description { get; set; }

        public string TerritoryNumber { get; set; }
    }
}
