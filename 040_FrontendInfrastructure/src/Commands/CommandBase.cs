/*
 * Abstract command whose subclasses decide CanExecute and Execute. Callers use
 * RaiseCanExecuteChanged to tell subscribers that CanExecute should be asked again.
 */
using System;

namespace Frontend.Infrastructure.Commands
{
    public abstract class CommandBase : ICommandBase
    {
        public abstract bool CanExecute(object parameter);
        
        public abstract void Execute(object parameter);

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            // The null check skips raising the event when nothing has subscribed.
            if (CanExecuteChanged != null)
            {
                CanExecuteChanged(this, EventArgs.Empty);
            }
        }
    }
}
