using System;

namespace IxreVio.MobileCore.Models.Authentication
{
	/// <summary>
	/// Class of items that make up a JWT token - the JSON WEB Token.  
	/// </summary>
    public class ParsedJwtPayload
    {
		/// <summary>
		/// Gets or sets the name of the application.
		/// </summary>
		/// <value>The name of the app.</value>
        public string AppName { get; set; }

		/// <summary>
		/// Gets or sets the various items this token is applicable to   Can be websites, services, or the like.
		/// </summary>
		/// <value>The aud.</value>
        public string Aud { get; set; }

		/// <summary>
		/// Gets or sets the (relative) time when the user must login again (typically eight hours)
		/// </summary>
		/// <value>The user authentication EXP.</value>
        public string AuthExp { get; set; }

		/// <summary>
		/// Gets or sets the user authentication identifiers - security items that a user is allowed to access.
		/// </summary>
		/// <value>The authentication identifiers.</value>
        public string[] AuthIds { get; set; }

		/// <summary>
		/// Gets or sets the client identifier.
		/// </summary>
		/// <value>The client identifier.</value>
        public string ClientId { get; set; }

		/// <summary>
		/// Gets or sets the device identifier.
		/// </summary>
		/// <value>The device identifier.</value>
        public string DevId { get; set; }

		/// <summary>
		/// Gets or sets the EXP - (relative) time of when session must be checked with server again (typically 15 minutes)
		/// </summary>
		/// <value>The EXP.</value>
        public string Exp { get; set; }

		/// <summary>
		/// Gets or sets the hard timeout local date time.
		/// </summary>
		/// <value>The hard timeout local date time.</value>
		public DateTime? HardTimeoutLocalDateTime { get; set; }

		/// <summary>
		/// Gets or sets the iss - who is the issuer of this (the service?)
		/// </summary>
		/// <value>The iss.</value>
        public string Iss { get; set; }

		/// <summary>
		/// Gets or sets the issued local date time.
		/// </summary>
		/// <value>The issued local date time.</value>
		public DateTime? IssuedLocalDateTime { get; set; }

		/// <summary>
		/// Gets or sets the (relative) time when this token begins being valid.
		/// </summary>
		/// <value>The NBF.</value>
        public string Nbf { get; set; }

		/// <summary>
		/// Gets or sets the raw payload received from the service.
		/// </summary>
		/// <value>The raw payload.</value>
        public string RawPayload { get; set; }

		/// <summary>
		/// Gets or sets the soft timeout local date time.
		/// </summary>
		/// <value>The soft timeout local date time.</value>
		public DateTime? SoftTimeoutLocalDateTime { get; set; }
    }
}
