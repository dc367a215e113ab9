namespace IxreVio.MobileCore.Models.Authentication
{
	/// <summary>
	/// JWT token for a given login (not security guaranteed, but the values do not change).
	/// </summary>
    public class JsonWebToken
    {
		/// <summary>
		/// Gets or sets the header.
		/// </summary>
		/// <value>The header.</value>
		public string Header { get; set; }

		/// <summary>
		/// Gets or sets the parsed jwt payload.
		/// </summary>
		/// <value>The parsed jwt payload.</value>
        public ParsedJwtPayload ParsedJwtPayload { get; set; }

		/// <summary>
		/// Gets or sets the raw token.
		/// </summary>
		/// <value>The raw token.</value>
        public string RawToken { get; set; }

		/// <summary>
		/// Gets or sets the signature.
		/// </summary>
		/// <value>The signature.</value>
        public string Signature { get; set; }
    }
}
