/*
 * One selectable entry in a field's value list, with a description, an integer value, a rank and a
 * hidden flag.
 */
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Models
{
    public class EisFieldConstraintValueListItem
    {
        public string Description { get; set; }

        public bool IsHidden { get; set; }

        public int Rank { get; set; }

        public int Value { get; set; }
    }
}
