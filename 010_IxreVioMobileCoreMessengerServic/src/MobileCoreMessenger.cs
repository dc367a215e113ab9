/*
 * Exposes the MvvmLight messenger through the IMessengerService contract, with every member
 * forwarding unchanged to GalaSoft.MvvmLight.Messaging.Messenger.Default. The class holds no state
 * of its own, so all registrations live in that one process-wide messenger, and code using
 * Messenger.Default directly shares messages with recipients registered here.
 */
using System;
using IxreVio.MobileCore.MessengerService.Contracts;

namespace IxreVio.MobileCore.MessengerService.Messenger {
	public class MobileCoreMessenger : IMessengerService {
		/// <summary>
		/// One shared instance; since the class keeps no state, any other instance behaves the
		/// same.
		/// </summary>
		private static readonly IMessengerService mMessengerService = new MobileCoreMessenger();
		public static IMessengerService Default => mMessengerService;

		#region IMessengerService
		public void Register<TMessage>(object recipient, Action<TMessage> action) {
			GalaSoft.MvvmLight.Messaging.Messenger.Default.Register(recipient, action: action);
		}

		public void Register<TMessage>(object recipient, object token, Action<TMessage> action) {
			GalaSoft.MvvmLight.Messaging.Messenger.Default.Register(recipient, token, action);
		}

		/// <summary>
		/// With receiveDerivedMessagesToo true, the action also runs for messages whose type
		/// derives from or implements TMessage.
		/// </summary>
		public void Register<TMessage>(object recipient, bool receiveDerivedMessagesToo, Action<TMessage> action) {
			GalaSoft.MvvmLight.Messaging.Messenger.Default.Register(recipient, receiveDerivedMessagesToo, action);
		}

		public void Register<TMessage>(object recipient, object token, bool receiveDerivedMessagesToo, Action<TMessage> action) {
			GalaSoft.MvvmLight.Messaging.Messenger.Default.Register(recipient, token, receiveDerivedMessagesToo, action);
		}

		/// <summary>
		/// Delivers the message only to recipients whose type is TTarget.
		/// </summary>
		public void Send<TMessage, TTarget>(TMessage message) {
			GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<TMessage, TTarget>(message);
		}

		public void Send<TMessage>(TMessage message) {
			GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<TMessage>(message);
		}

		/// <summary>
		/// Only registrations made with an equal token receive this message.
		/// </summary>
		public void Send<TMessage>(TMessage message, object token) {
			GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<TMessage>(message, token);
		}

		/// <summary>
		/// Drops every registration of the recipient, across all message types and tokens.
		/// </summary>
		public void Unregister(object recipient) {
			GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(recipient);
		}

		public void Unregister<TMessage>(object recipient) {
			GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<TMessage>(recipient);
		}

		public void Unregister<TMessage>(object recipient, object token) {
			GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<TMessage>(recipient, token);
		}

		public void Unregister<TMessage>(object recipient, Action<TMessage> action) {
			GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(recipient, action);
		}

		public void Unregister<TMessage>(object recipient, object token, Action<TMessage> action) {
			GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(recipient, token, action);
		}
		#endregion
	}
}
