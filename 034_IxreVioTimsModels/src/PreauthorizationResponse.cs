namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Result of a pre-authorization: validity, whether saving the card was valid, authorization
    /// code, card details, message and routing identifier.
    /// </summary>
    public class PreauthorizationResponse
    {
        public string AuthorizationCode { get; set; }

        public string CardNumber { get; set; }
        public string CardType { get; set; }

        public bool IsSaveCardValid { get; set; }

        public bool IsValid { get; set; }

        public string ResponseMessage { get; set; }

        public string TransactionRoutingIdentifier { get; set; }
    }
}
