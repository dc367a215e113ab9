namespace IxreVio.MobileCore.Models.Authentication
{
	/// <summary>
	/// Login response DTO that is received back from the service calls (Authentication and AuthenticationMessaging).
	/// </summary>
    public class LoginResponse
    {
		/// <summary>
		/// Gets or sets the string token data.
		/// </summary>
		/// <value>The token.</value>
		public string Token { get; set; }
    }
}
