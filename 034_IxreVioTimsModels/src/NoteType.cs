/*
 * Fixes Customer at 2 and Patient at 32; other numbers, including zero, match no member.
 */
namespace IxreVio.Tims.Models
{
    public enum NoteType
    {
        Customer = 2,
        Patient = 32
    }
}
