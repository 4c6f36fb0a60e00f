/*
 * Both overloads take one path. It decides from the shared state, the service's force-logging
 * setting for the change type and the optional extra condition whether a list must be picked
 * first, then runs the action and stops only a list it started itself.
 */
using System;
using Domain.Services.ChangeLists;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.Syntax;

namespace Desktop.Common.ChangeList
{
    /// <summary>
    /// Runs an action that writes to the database inside a change list when the database forces
    /// logging of that kind of change: the user picks the list first (cancelling skips the action),
    /// and a list started here is stopped again after the action.
    /// </summary>
    public class ChangeListUtil : IChangeListUtil
    {
        private readonly IChangeListService changeListService;
        private readonly IDialogService dialogService;
        private readonly Func<ChangeListViewModel> newChangeListViewModel;

        public ChangeListUtil(IChangeListService changeListService, IDialogService dialogService, Func<ChangeListViewModel> newChangeListViewModel)
        {
            this.changeListService = changeListService;
            this.dialogService = dialogService;
            this.newChangeListViewModel = newChangeListViewModel;
        }

        public void WithChangeList(Action action, Maybe<Action> afterAction, Maybe<Func<bool>> additionalCondition, ChangeListType changeListType)
        {
            // No owner is passed, so the dialog is shown without one.
            WithChangeList(action, afterAction, additionalCondition, changeListType, null);
        }

        public void WithChangeList(Action action, Maybe<Action> afterAction, Maybe<Func<bool>> additionalCondition, ChangeListType changeListType, ViewModelBase dialogOwner)
        {
            // The extra condition is called only when the first two checks hold. If logging
            // already runs, for example session-wide, no dialog appears and the action is simply
            // logged to that list.
            var needsChangeList = !ChangeListState.Instance.IsLoggingStarted
                                  && changeListService.IsForceLoggingEnabled(changeListType)
                                  && (!additionalCondition.HasValue || additionalCondition.Value());
            var started = false;
            if (needsChangeList)
            {
                var viewModel = newChangeListViewModel();
                viewModel.SessionWide = false;
                dialogService.ShowDialog<ChangeListView>(dialogOwner, viewModel);
                // A cancelled dialog skips both the action and afterAction.
                if (!viewModel.DialogResult)
                {
                    return;
                }

                started = true;
            }

            try
            {
                action();
            }
            finally
            {
                // The finally block stops the list even when the action throws; the exception then
                // propagates and afterAction does not run.
                if (started)
                {
                    changeListService.Stop(ChangeListState.Instance);
                }
            }

            // afterAction runs only once any list started here has been stopped.
            if (afterAction.HasValue)
            {
                afterAction.Value();
            }
        }
    }
}
