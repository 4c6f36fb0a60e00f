/*
 * Executing checks the shared ChangeListState.Instance: if logging runs it stops it, otherwise it
 * opens ChangeListView with a new ChangeListViewModel so the user can start it. IsPressed reads
 * that same state, so the button shows whatever any code last set there.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Commands;
using Domain.Services.ChangeLists;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Languages;

namespace Desktop.Common.ChangeList
{
    /// <summary>
    /// The log tab's change list toggle: starts logging the session's changes to a change list
    /// picked in ChangeListView (session-wide), or stops the logging that runs. It is pressed while
    /// logging runs.
    /// </summary>
    public class ChangeListCommand : DesktopCommand, ITwoStateCommand
    {
        private readonly IChangeListService changeListService;
        private readonly IDialogService dialogService;
        private readonly Func<ChangeListViewModel> newChangeListViewModel;

        public ChangeListCommand(Mediator scope, IChangeListService changeListService, IDialogService dialogService, Func<ChangeListViewModel> newChangeListViewModel)
            : base(scope)
        {
            this.changeListService = changeListService;
            this.dialogService = dialogService;
            this.newChangeListViewModel = newChangeListViewModel;
            // Subscribing to the shared state keeps IsPressed current whenever
            // IsLoggingStartedChanged fires, not only when this command ran.
            ChangeListState.Instance.IsLoggingStartedChanged += OnLoggingStartedChanged;
        }

        public override string Title => Language.GetLang("LANG_CHANGE_LIST");

        public bool IsPressed => ChangeListState.Instance.IsLoggingStarted;

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }

        protected override void ExecuteCore(object parameter)
        {
            // While logging runs, a press only stops it; no dialog is shown.
            if (ChangeListState.Instance.IsLoggingStarted)
            {
                changeListService.Stop(ChangeListState.Instance);
                return;
            }

            // The new view model keeps its default SessionWide of true, so logging started here
            // lasts until this command is pressed again.
            dialogService.ShowDialog<ChangeListView>(null, newChangeListViewModel());
        }

        private void OnLoggingStartedChanged()
        {
            // IsPressed is computed, so bound controls only re-read it when told.
            OnPropertyChanged(nameof(IsPressed));
        }
    }
}
