/*
 * Has no members, so an instance signals by its type alone.
 */
namespace IxreVio.MobileCore.Models.Messages
{
    public class EndpointsChangedMessage
    {
    }
}
