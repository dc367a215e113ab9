namespace IxreVio.MobileCore.Core
{
    /// <summary>
    /// Body of the mobile service calls that take a batch of values.
    /// </summary>
    public class Request<TValue>
    {
        public TValue[] Values { get; set; }
    }
}
