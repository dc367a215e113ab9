using System;

namespace IxreVio.MobileCore.MessengerService.Contracts
{
    /// <summary>
    /// Messages between view models, pages and managers: recipients register an action per message type.
    /// </summary>
    public interface IMessengerService
    {
        void Register<TMessage>(object recipient, Action<TMessage> action);

        void Send<TMessage>(TMessage message);

        void Unregister<TMessage>(object recipient);
    }
}
