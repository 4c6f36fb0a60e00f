namespace Infrastructure.Integration.Commands
{
    /// <summary>
    /// What an executed command reports that it did (ICommandExecutionResult.Events).
    /// </summary>
    public interface ICommandEvent
    {
    }
}
