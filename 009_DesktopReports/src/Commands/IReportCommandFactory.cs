/*
 * Creates the dialog command that matches a given command name.
 */
namespace Desktop.Reports.Commands
{
    public interface IReportCommandFactory
    {
        IDialogCommandBase CreateCommand(string commandName);
    }
}
