/*
 * Combines a WPF command with task-owner reporting and raising CanExecuteChanged, and lets callers
 * add predicates to its can-execute check.
 */
using System;
using System.Windows.Input;
using Frontend.Infrastructure.Commands;
using Torvoza.Galtenix.Revit;

namespace Galtenix.Components.UI
{
    public interface ITaskOwnerCommand : ICommand, ITaskOwner, ICanRaiseCanExecuteChanged
    {
        void AddCanExecuteCondition(Predicate<object> conditionToAdd);
    }
}
