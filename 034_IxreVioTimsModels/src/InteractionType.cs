/*
 * Names three ways of contacting someone; PhoneCall is zero and the default.
 */
namespace IxreVio.Tims.Models
{
    public enum InteractionType
    {
        PhoneCall,
        Email,
        SiteVisit
    }
}
