/*
 * ICommand that runs a parameterless action and can ask a predicate whether it may run; both
 * ignore the command parameter. CanExecuteChanged fires only when NotifyCanExecuteChanged is
 * called, so callers call it after anything the predicate reads changes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace IxtaVan.Core.Mvvm
{
    [Obsolete("请直接使用 CommunityToolkit.Mvvm 8.2.1 ")]
    public class AnImRelayCommand : ICommand
    {

        private readonly Action execute;


        private readonly Func<bool> canExecute;


        public event EventHandler CanExecuteChanged;

        public AnImRelayCommand(Action execute)
        {
            ThrowIfNull(execute, "execute");
            this.execute = execute;

        }

        /// <summary>
        /// Both delegates are required here; use the one-argument constructor for a command that is
        /// always enabled.
        /// </summary>
        public AnImRelayCommand(Action execute, Func<bool> canExecute)
        {
            ThrowIfNull(execute, "execute");
            ThrowIfNull(canExecute, "canExecute");

            this.execute = execute;
            this.canExecute = canExecute;
        }

        public void NotifyCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool CanExecute(object parameter)
        {
            // Without a predicate the command is always enabled.
            return canExecute?.Invoke() ?? true;
        }

        public void Execute(object parameter)
        {
            execute();
        }

        private void ThrowIfNull(object argument, string paramName)
        {
            if (argument is null)
            {
                throw new ArgumentNullException(paramName);
            }
        }
    }
}
