/*
 * Orders priorities Low 0, Medium 1, High 2, so a higher value means higher priority.
 */
namespace IxreVio.Tims.Models
{
    public enum PriorityType
    {
        Low,
        Medium,
        High
    }
}
