using System;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Models.Exceptions
{
	/// <summary>
	/// An exception that is throw when a checked for operation has failed.
	/// </summary>
	public class OperationFailedException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="IxreVio.MobileCore.Models.Exceptions.OperationFailedException"/> class.
		/// </summary>
		/// <param name="message">Message.</param>
		public OperationFailedException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="IxreVio.MobileCore.Models.Exceptions.OperationFailedException"/> class.
		/// </summary>
		/// <param name="errorCode">Error code.</param>
		/// <param name="message">Message.</param>
		public OperationFailedException(ErrorCode errorCode, string message)
			: base(message)
		{
			// Only this constructor sets ErrorCode; the message-only constructor leaves it at
			// default(ErrorCode).
			ErrorCode = errorCode;
		}

		/// <summary>
		/// Gets or sets the error code.
		/// </summary>
		/// <value>The error code.</value>
		public ErrorCode ErrorCode { get; set; }
	}
}
