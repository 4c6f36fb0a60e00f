/*
 * A WPF ICommand that also exposes a DisplayMemberPath string.
 */
using System.Windows.Input;

namespace Desktop.Reports.Commands
{
    public interface IDialogCommandBase : ICommand
    {
        string DisplayMemberPath { get; }
    }
}
