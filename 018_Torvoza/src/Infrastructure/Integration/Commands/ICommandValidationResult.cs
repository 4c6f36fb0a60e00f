/*
 * Reports whether a command is still needed and still valid, along with the command and any error
 * text.
 */
namespace Infrastructure.Integration.Commands
{
    public interface ICommandValidationResult
    {
        bool IsStillNeeded { get;}
        bool IsStillValid { get; }
        ICommand Command { get; }
        string ErrorDescription { get; }
    }
}
