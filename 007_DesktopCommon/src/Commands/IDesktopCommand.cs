/*
 * Command contract that combines WPF ICommand, property change notification and a way to raise
 * CanExecuteChanged. It adds a Mediator scope, a title and static permission checks.
 */
namespace Desktop.Common.Commands
{
	using System.ComponentModel;
	using System.Windows.Input;
	using Frontend.Infrastructure.Commands;
	using Frontend.Infrastructure.Notification;

	public interface IDesktopCommand : ICommand, INotifyPropertyChanged, ICanRaiseCanExecuteChanged
	{
		Mediator Scope { get; }
		string Title { get; }

		StaticPermissionChecks StaticPermissionChecks { get; }
	}
}
