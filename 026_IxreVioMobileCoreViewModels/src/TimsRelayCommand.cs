/*
 * Extends the MvvmLight relay commands, in generic and parameterless forms, with a settable Name.
 * The execute and optional canExecute delegates go unchanged to the base class. Name only labels
 * the command, and callers can read it, as the signature page does when it builds action keys.
 */
using System;
using GalaSoft.MvvmLight.Command;

namespace IxreVio.MobileCore.ViewModels
{
    public class TimsRelayCommand<TCommandType> : RelayCommand<TCommandType>
    {
        public string Name { get; set; }

        public TimsRelayCommand(Action<TCommandType> execute, string name = "DefaultTimsRelayCommandName")
            : base(execute)
        {
            Name = name;
        }

        public TimsRelayCommand(
            Action<TCommandType> execute,
            Func<TCommandType, bool> canExecute,
            string name = "DefaultTimsRelayCommandName")
            : base(execute, canExecute)
        {
            Name = name;
        }
    }

    public class TimsRelayCommand : RelayCommand
    {
        public string Name { get; set; }

        /// <summary>
        /// If name is omitted, Name is the shared default string. The signature page builds its
        /// save and cancel commands this way, so both carry that default.
        /// </summary>
        public TimsRelayCommand(Action execute, string name = "DefaultTimsRelayCommandName")
            : base(execute)
        {
            Name = name;
        }

        public TimsRelayCommand(Action execute, Func<bool> canExecute, string name = "DefaultTimsRelayCommandName")
            : base(execute, canExecute)
        {
            Name = name;
        }
    }
}
