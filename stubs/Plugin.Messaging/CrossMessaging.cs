// Stands in for Plugin.Messaging (CrossMessaging, IMessaging, phone dialler, email messenger): prints what
// would be dialled or sent to standard output, one line each.
using System;

namespace Plugin.Messaging
{
	public interface IMessaging
	{
		IPhoneCallTask PhoneDialer { get; }
		IEmailTask EmailMessenger { get; }
	}

	public interface IPhoneCallTask
	{
		bool CanMakePhoneCall { get; }
		void MakePhoneCall(string number, string name = null);
	}

	public interface IEmailTask
	{
		bool CanSendEmail { get; }
		void SendEmail(string to, string subject = null, string message = null);
	}

	public static class CrossMessaging
	{
		public static IMessaging Current { get; } = new MessagingImplementation();
	}

	public class MessagingImplementation : IMessaging, IPhoneCallTask, IEmailTask
	{
		public IPhoneCallTask PhoneDialer => this;
		public IEmailTask EmailMessenger => this;
		/// <summary>
		/// Both are fixed at true in this stub, whereas the plug-in checks whether the device can
		/// dial or send mail.
		/// </summary>
		public bool CanMakePhoneCall => true;
		public bool CanSendEmail => true;

		public void MakePhoneCall(string number, string name = null)
			=> Console.WriteLine($"[dial] {number}{(name == null ? "" : " (" + name + ")")}");

		public void SendEmail(string to, string subject = null, string message = null)
			=> Console.WriteLine($"[email] to: {to}; subject: {subject}; body: {message?.Replace("\r", "").Replace("\n", "\\n")}");
	}
}
