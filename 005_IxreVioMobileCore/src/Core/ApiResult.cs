namespace IxreVio.MobileCore.Core
{
    /// <summary>
    /// The envelope every mobile service answer comes in: AcknowledgeType says whether the call
    /// succeeded, Message explains a failure and Value holds the payload.
    /// </summary>
    public class ApiResult<TValue>
    {
        #region Properties
        public AcknowledgeType AcknowledgeType { get; set; }

        public string Message { get; set; }

        public TValue Value { get; set; }
        #endregion Properties

        public bool IsApiSuccess()
        {
            return AcknowledgeType == AcknowledgeType.Success;
        }
    }
}
