/*
 * Pairs a state name with its abbreviation; both are free strings with no format check.
 */
namespace IxreVio.Tims.Models
{
    public class State
    {
        public string Abbreviation { get; set; }

        public string Name { get; set; }
    }
}
