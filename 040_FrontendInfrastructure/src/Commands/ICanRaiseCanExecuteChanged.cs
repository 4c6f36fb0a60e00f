namespace Frontend.Infrastructure.Commands
{
    /// <summary>
    /// A command whose owner can tell its listeners that CanExecute may have changed.
    /// </summary>
    public interface ICanRaiseCanExecuteChanged
    {
        void RaiseCanExecuteChanged();
    }
}
