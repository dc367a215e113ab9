namespace IxreVio.MobileCore.Models.Authentication
{
    /// <summary>
    /// Request body for login. Password is held as plain text in this object.
    /// </summary>
    public class LoginRequest
    {
		/// <summary>
		/// Gets or sets the name of the application.
		/// </summary>
		/// <value>The name of the application.</value>
		public string ApplicationName { get; set; }

		/// <summary>
		/// Gets or sets the user's device ID.
		/// </summary>
		/// <value>The device identifier.</value>
		public string DeviceId { get; set; }

		/// <summary>
		/// Gets or sets the password.
		/// </summary>
		/// <value>The password.</value>
		public string Password { get; set; }

		/// <summary>
		/// Gets or sets the name of the user.
		/// </summary>
		/// <value>The name of the user.</value>
		public string UserName { get; set; }
    }
}
