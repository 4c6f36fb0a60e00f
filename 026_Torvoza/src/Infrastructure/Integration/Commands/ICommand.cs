namespace Infrastructure.Integration.Commands
{
    /// <summary>
    /// A command: the data of one change that a CommandExecutor for its type carries out.
    /// </summary>
    public interface ICommand
    {
    }
}
