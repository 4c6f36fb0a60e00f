/*
 * Backs the system components dialog. It loads group rows through a row provider and wires their
 * commands to refresh on success, to show error boxes on failure and to stay disabled while the
 * focused document is invalid. It also exposes a sync-all command built from the rows. Busy state
 * comes from messenger events: CommandExecuting, CommandExecuted, FetchingGroups and GroupsFetched
 * add or remove entries in one shared set, and IsExecuting is true while that set is non-empty. A
 * refresh runs on init, on the refresh command, after any successful command, and when a different
 * system is selected.
 */
using System;
using System.Collections.Generic;
using Frontend.Infrastructure.Notification;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Galtenix.Components.UI.Views.Mapping;
using Frontend.Controls.WPF.HierarchicalListView;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Services;
using Frontend.WPF.ViewModel;
using Infrastructure.Framework.Configuration;
using Infrastructure.Extensions;
using Infrastructure.Helpers;
using Integration.Components;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit;
using Torvoza.Wpf;
using CommandResult = Infrastructure.Framework.Commands.CommandResult;
using RevitDelegateCommand = Torvoza.Galtenix.Revit.RevitDelegateCommand;

namespace Galtenix.Components.UI.Views
{
    public class SystemComponentsViewModel : ViewModelBase<SystemComponentsView>
    {
        public ReadOnlyObservableCollection<IListViewRow> Occurrences
        {
            get { return rowProvider.Rows; }
        }

        /// <summary>
        /// Only top-level rows are inspected, and rows whose data is not a Group are dropped.
        /// </summary>
        private IEnumerable<Group> Groups
        {
            get { return Occurrences.Select (o => o.Data as Group).IgnoreNulls(); }
        }

        public SystemInformation DataContainer { get; private set; }
        private ISystemInformationProvider<SystemInformation> systemInfo;
        private readonly IMessenger messenger;
        private readonly SelectedSystemWatcher selectionWatcher;
        private ISystemComponentsDialogDataProvider<Group> groupedItems;
        private readonly IMessageBoxService messageBoxService;
        private readonly IListViewRowProvider rowProvider;
        private ICommand closeCommand;
        private ICommand runCommand;
        /// <summary>
        /// Holds running command objects plus typeof(FetchingGroups) as a marker for a load in
        /// progress. Because it is a set, a command reported twice as started is cleared by a
        /// single completion.
        /// </summary>
        private readonly HashSet<object> executingTasks;
        private bool isExecuting;
        public bool IsExecuting
        {
            get { return isExecuting; }
            set
            {
                // Equal values return early, so repeated busy reports raise no change
                // notification.
                if(value == isExecuting) return;
                isExecuting = value;
                OnPropertyChanged("IsExecuting");
                WpfUtil.DoEvents();
            }
        }
        private bool isInvalidDoc;
        public void OnDocumentHasFocus(SelectedSystemWatcher.DocumentHasFocus documentHasFocus)
        {
            IsInvalidDocument = documentHasFocus.IsInvalidDocument;
        }
        public bool IsInvalidDocument
        {
            get { return isInvalidDoc; }
            set
            {
                // A change re-raises CanExecuteChanged on the refresh command, the sync-all
                // command and every row command, because each of them carries a condition on this
                // flag.
                if (isInvalidDoc == value) return;
                isInvalidDoc = value;
                OnPropertyChanged("IsInvalidDocument");
                RefreshCommandsCanExecute();
                WpfUtil.DoEvents();
            }
        }

        private void RefreshCommandsCanExecute()
        {
            RefreshCommand.RaiseCanExecuteChanged();
            // The cast skips a sync-all command that cannot raise the event.
            var updateCommand = SyncAllCommand as ICanRaiseCanExecuteChanged;
            if (updateCommand != null) updateCommand.RaiseCanExecuteChanged();

            foreach (var datum in Occurrences)
            {
				RefreshCommandsCanExecuteForRow(datum);
            }
        }

        /// <summary>
        /// Walks the row tree depth-first, so commands on nested groups are refreshed as well.
        /// </summary>
        private void RefreshCommandsCanExecuteForRow(IListViewRow row)
        {
            foreach (var listViewRowCommand in row.Commands.OfType<ICanRaiseCanExecuteChanged>())
            {
				listViewRowCommand.RaiseCanExecuteChanged();
            }

            if (!row.HasChildren) return;

            foreach (var child in row.Children)
            {
                RefreshCommandsCanExecuteForRow(child);
            }
        }

        private void OnCommandExecuting (CommandExecuting command)
        {
            ProcessTask(() => executingTasks.Add (command.Command));
        }

        private void OnCommandExecuted(CommandExecuted command)
        {
            ProcessTask(() => executingTasks.Remove (command.Command));
        }

        private void OnFetchingGroups(FetchingGroups task)
        {
            // The FetchingGroups type itself is the set entry, so overlapping loads share one
            // marker and the first GroupsFetched clears it.
            ProcessTask(() => executingTasks.Add (typeof (FetchingGroups)));
        }

        private void OnGroupsFetched(GroupsFetched task)
        {
            ProcessTask(() =>
            {
                executingTasks.Remove (typeof (FetchingGroups));
                // Sync-all is rebuilt after every load so that it covers the current rows. With no
                // rows it falls back to the placeholder that can never execute.
                SyncAllCommand = Occurrences.Any()
                    ? BuildAndPopulateSyncAllCommand()
                    : EmptyRevitCommand;
            });
        }

        public void OnSystemSelected(SystemSelected selected)
        {
            // Selection changes are ignored while the document is invalid. Otherwise a refresh
            // runs when nothing is loaded yet or the selected id differs from the loaded system's
            // id, so selecting the same system again does nothing.
            if (IsInvalidDocument) return;

            if(DataContainer == null || !DataContainer.ModelledSystemUniqueId.Equals (selected.UniqueId)) Refresh();
        }

        private void ProcessTask(Action action)
        {
            try { action.Invoke(); }
            finally
            {
                // IsExecuting is recomputed in finally, so it is updated even if the set update
                // throws.
                IsExecuting = executingTasks.Any();
            }
        }

        private void AddCallbacksAndConditionsToCommands (ReadOnlyObservableCollection<IListViewRow> rows)
        {
            foreach(var row in rows)
            {
                AddCallbacksAndConditions (row);
                // The recursion reaches child rows, so commands at every depth get the handlers
                // and the invalid-document condition.
                if (row.HasChildren) AddCallbacksAndConditionsToCommands (row.Children);
            }
        }

        private void AddCallbacksAndConditions (IListViewRow row)
        {
            // Simple commands refresh the whole dialog on success and show the messages from their
            // single result on failure.
            foreach (var aggregateCommand in row.Commands.OfType<SimpleTaskOwnerCommand>())
            {
                aggregateCommand.OnSucceeded += (_, args) => CommandSucceeded();
                aggregateCommand.OnFailed += (_, args) => CommandFailed (args.Result);
                aggregateCommand.AddCanExecuteCondition (o => !IsInvalidDocument);
            }

            // Aggregates that implement ISyncModelAndPlan get neither handlers nor the
            // invalid-document condition here. The others refresh on success and show all failed
            // results together.
            foreach (var aggregateCommand in row.Commands.OfType<AggregateTaskOwnerCommand>().Where (cmd => cmd is ISyncModelAndPlan == false))
            {
                aggregateCommand.OnCompletedWithSuccesses += (_, args) => CommandSucceeded();
                aggregateCommand.OnCompletedWithFailures += (_, args) => MultipleCommandFailed (args.CommandResults);
                aggregateCommand.AddCanExecuteCondition (o => !IsInvalidDocument);
            }

            foreach (var showInModel in row.Commands.OfType<ShowInModel>())
            {
                showInModel.AddCanExecuteCondition (o => !IsInvalidDocument);
            }
        }

        /// <summary>
        /// A shared placeholder: its can-execute is always false and its execute does nothing.
        /// </summary>
        readonly private static ICommand EmptyRevitCommand = new RevitDelegateCommand (o => { }, o => false);
        ICommand syncAllCommand = EmptyRevitCommand;

        public SystemComponentsViewModel(
            SystemComponentsView view,
            ISystemComponentsDialogDataProvider<Group> groupedItems,
            IListViewRowProvider rowProvider,
            IMessageBoxService messageBoxService,
            ISystemInformationProvider<SystemInformation> systemInfo,
            IMessenger messenger,
            SelectedSystemWatcher selectionWatcher) : base(view)
        {
            executingTasks = new HashSet<object>();
            // Loading waits for the view's init event instead of happening in the constructor.
            OnInit += () => Refresh();
            this.groupedItems = groupedItems;
            this.rowProvider = rowProvider;
            this.messageBoxService = messageBoxService;
            this.systemInfo = systemInfo;
            this.messenger = messenger;
            this.selectionWatcher = selectionWatcher;
            this.messenger.SubscribeTo<CommandExecuting>(OnCommandExecuting);
            this.messenger.SubscribeTo<CommandExecuted>(OnCommandExecuted);
            this.messenger.SubscribeTo<FetchingGroups>(OnFetchingGroups);
            this.messenger.SubscribeTo<GroupsFetched>(OnGroupsFetched);
            SyncAllCommand = EmptyRevitCommand;
        }

        public ICommand CloseCommand
        {
            get { return closeCommand ?? (closeCommand = new RevitDelegateCommand (o => View.Close())); }
        }

        RevitDelegateCommand _refreshCommand;

        public RevitDelegateCommand RefreshCommand
        {
            // Created once, on first access. Refresh takes an optional sender so it fits the
            // delegate's parameter.
            get { return _refreshCommand ?? (_refreshCommand = new RevitDelegateCommand (Refresh, o => !IsInvalidDocument)); }
        }

        public ICommand UpdateCommand { get { return null; } }

        public ICommand SyncAllCommand
        {
            get { return syncAllCommand; }
            set
            {
                if(value == syncAllCommand) return;
                syncAllCommand = value;
                OnPropertyChanged("SyncAllCommand");
                WpfUtil.DoEvents();
            }
        }

        public ICommand SyncSelectedCommand { get { return null; } }

        public ICommand RunCommand
        {
            get { return runCommand ?? (runCommand = new DelegateCommand (ExecuteRunCommand, CanExecuteRunCommand)); }
        }

        /// <summary>
        /// The argument bound from the view is the command to run. Anything other than a
        /// SimpleTaskOwnerCommand disables the run, and executing it does nothing.
        /// </summary>
        private bool CanExecuteRunCommand (object argument)
        {
            var command = argument as SimpleTaskOwnerCommand;
            if(command == null) return false;
            return command.CanExecute(null);
        }

        private void ExecuteRunCommand (object argument)
        {
            var command = argument as SimpleTaskOwnerCommand;
            if(command == null) return;
            command.Execute(null);
        }

        private void CommandFailed (CommandResult result)
        {
            var terminalMessages = BuildErrorMessageFromCommandResult (result);
            messageBoxService.Show (StringHelper.BuildMultilineString (terminalMessages), Language.GetLang ("LANG_OPERATION_FAILED"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
        }

        private void MultipleCommandFailed (IEnumerable<CommandResult> results)
        {
            var messages = new List<string>();
            // A line break follows each result's messages. Repeats across results stay in the
            // list, while Union removes repeats within each result.
            foreach(var result in results)
            {
                messages.AddRange (BuildErrorMessageFromCommandResult (result));
                messages.Add (Environment.NewLine);
            }
            messageBoxService.Show (StringHelper.BuildMultilineString (messages), Language.GetLang ("LANG_OPERATION_FAILED"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
        }

        private static IEnumerable<string> BuildErrorMessageFromCommandResult (CommandResult result)
        {

            // Prefers ExceptionMessage, then the exception's own message, then an empty string.
            // Union removes repeats: validation [A, B], security [A] and an empty exception
            // message give A, B and an empty string.
            var exceptionMessage = string.IsNullOrWhiteSpace (result.ExceptionMessage)
                                             ? (result.Exception == null ? string.Empty : result.Exception.Message)
                                             : result.ExceptionMessage;
            var terminalMessages = result.AllValidationMessages.Union (result.SecurityMessages).Union (new[] { exceptionMessage });
            return terminalMessages;
        }

        private void CommandSucceeded()
        {
            Refresh();
        }

        private void Refresh (object sender = null)
        {
            try
            {
                // FetchingGroups goes out first so the busy marker is set before the work starts.
                // GroupsFetched, sent in finally, removes the marker and rebuilds sync-all even
                // when loading throws.
                messenger.Publish (new FetchingGroups());
                Scenarios.ResetSelectionChangeScope();
                // Providers are resolved again from the container on every refresh, replacing the
                // instances passed to the constructor.
                groupedItems = Configure.Instance.Container.Get<ISystemComponentsDialogDataProvider<Group>>();
                systemInfo = Configure.Instance.Container.Get<ISystemInformationProvider<SystemInformation>>();
                DataContainer = systemInfo.GetSelectedSystemLinkInfo();
                rowProvider.Load (groupedItems.GetGroupedInstanceLinks());
                AddCallbacksAndConditionsToCommands (rowProvider.Rows);
                // DataContainer's auto-property raises no notification itself, so the change is
                // announced here, after the rows are loaded and wired.
                Notify (() => DataContainer);
            }
            finally
            {
                messenger.Publish (new GroupsFetched());
            }
        }

        private AggregateTaskOwnerCommandForSync BuildAndPopulateSyncAllCommand()
        {
            // Collects the child commands of each sync aggregate on the top-level rows, without
            // descending into nested rows, into one aggregate that is also disabled while the
            // document is invalid.
            var aggregateSyncAdmininistrator = Occurrences.SelectMany (o => o.Commands.OfType<AggregateTaskOwnerCommandForSync>()).IgnoreNulls();
            var syncCommands = aggregateSyncAdmininistrator.SelectMany (sc => sc.Commands).ToArray();

            var syncAll = new AggregateTaskOwnerCommandForSync (syncCommands, messenger);
            syncAll.CalculateCanExecuteStatus();
            syncAll.AddCanExecuteCondition (o => !IsInvalidDocument);
            return syncAll;
        }

    }
}
