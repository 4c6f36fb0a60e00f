using System.Windows.Input;

namespace Frontend.Infrastructure.Commands
{
    /// <summary>
    /// A command that can tell its listeners that CanExecute may have changed.
    /// </summary>
    public interface ICommandBase : ICommand, ICanRaiseCanExecuteChanged
    {
    }
}
