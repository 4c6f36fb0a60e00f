/*
 * Drives a room-editing dialog for a given room type. It holds the tabs from the tabs provider,
 * loads the current room into them, and saves the room plus any changed tabs through the global
 * mediator's edit operation. The constructor sets this view model as the dialog mediator's focus
 * for the room type. It also binds File, room and IRoomRdsFieldDataManager channels between the
 * global and dialog mediators, with Occurrence bound the other way. Switching tabs, stepping to
 * the next or previous room, and closing all pass through one change check that may ask the user
 * to save or discard. Unload detaches the global handlers and destroys the tabs.
 */
using Desktop.Common.Configuration;
using Desktop.Common.Events;
using Desktop.Common.Logs;
using Desktop.Common.Logs.Commands;
using Desktop.Common.MainViews;
using Desktop.Common.Reports;
using Desktop.Rooms.Reports;
using Desktop.Rooms.RoomDialog.RDS;
using Domain;
using Domain.Services.DynGUI;
using Frontend.Controls.WPF;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Desktop.Rooms.RoomDialog
{
    public abstract class AbstractRoomDialogViewModel<TRoom> : ViewModelBase where TRoom : AbstractRoom, new()
    {
        private readonly Mediator globalMediator;
        private readonly ISqlExecuterWithParams sqlExecuter;
        private readonly IDialogService dialogService;
        private readonly ITabsProvider<TRoom> tabsProvider;
        private readonly IDbItemBuilderFactory itemMapperBuilderFactory;
        private readonly IUserPermission userPermission;
        private readonly DbItemMapper<TRoom> dbItemMapper;
        private readonly NextPrevNavigatorHelper<TRoom> nextPrevNavigator;
        private readonly Mediator dialogMediator;

        protected AbstractRoomDialogViewModel(
            [PerspectiveContext] Mediator globalMediator,
            ISqlExecuterWithParams sqlExecuter,
            Mediator roomDialogMediator,
            IDialogService dialogService,
            ITabsProvider<TRoom> tabsProvider,
            IDbItemBuilderFactory itemMapperBuilderFactory,
            IUserPermission userPermission,
            DbItemMapper<TRoom> dbItemMapper)
        {
            this.globalMediator = globalMediator;
            this.sqlExecuter = sqlExecuter;
            this.dialogService = dialogService;
            this.tabsProvider = tabsProvider;
            this.itemMapperBuilderFactory = itemMapperBuilderFactory;
            this.userPermission = userPermission;
            this.dbItemMapper = dbItemMapper;
            dialogMediator = roomDialogMediator;
            dialogMediator.Focus.Set(typeof(TRoom), this);

            SaveCommand = new DelegateCommand(o => Save(), o => CanSave());
            CancelCommand = new DelegateCommand(CloseWindow);
            // The helper gets LoadNextPrev to load a neighbouring room and the YesNoCancel change
            // check as a guard; that check returns false when the user cancels or a save fails.
            nextPrevNavigator = new NextPrevNavigatorHelper<TRoom>(LoadNextPrev, CheckAndPromptForChanges);
            ShowLogCommand = new ShowLogCommand(this.globalMediator);

            // File, TRoom and IRoomRdsFieldDataManager are bound from the global mediator onto the
            // dialog mediator, while Occurrence is bound from the dialog mediator onto the global
            // one.
            globalMediator.For<File>().BindTo(roomDialogMediator.For<File>());
            globalMediator.For<TRoom>().BindTo(roomDialogMediator.For<TRoom>());
            globalMediator.For<IRoomRdsFieldDataManager>().BindTo(roomDialogMediator.For<IRoomRdsFieldDataManager>());
            roomDialogMediator.For<Occurrence>().BindTo(globalMediator.For<Occurrence>());
        }

        public DelegateCommand SaveCommand { get; }
        public DelegateCommand CancelCommand { get; }
        public DelegateCommand GoNextCommand => nextPrevNavigator.GoNextCommand;
        public DelegateCommand GoPrevCommand => nextPrevNavigator.GoPrevCommand;

        /// <summary>
        /// A new command instance is created each time either property is read.
        /// </summary>
        public DelegateCommand NextTabCommand => new DelegateCommand(o => NextTab());
        public DelegateCommand PrevTabCommand => new DelegateCommand(o => PrevTab());
        public System.Windows.Input.ICommand ShowLogCommand { get; }

        public TRoom Room { get; set; }

        public IList<ITabsViewModel> Tabs => tabsProvider.Tabs;

        private ITabsViewModel selectedTab;

        public ITabsViewModel SelectedTab
        {
            get { return selectedTab; }
            set
            {
                // Only leaving an RDS tab (room or template wrapper) is guarded. The YesNo prompt
                // has no Cancel button, so the check returns false only when Save fails; the
                // selection then stays unchanged and no notification is raised.
                if ((selectedTab is RoomRdsTabWrapper || selectedTab is RoomTemplateRdsTabWrapper) &&
                    !CheckAndPromptForChangesYesNo())
                {
                    return;
                }

                selectedTab?.Deselect();

                selectedTab = value;

                // Custom tab content needs the dialog focus set to this view model type and TRoom
                // before its own Load runs.
                if (selectedTab?.ViewModel is ICustomTabContent)
                {
                    dialogMediator.Focus.Set(GetType(), typeof(TRoom));
                    ((ICustomTabContent) selectedTab.ViewModel).Load();
                }

                // Until a room has been loaded, the tab is selected without room data.
                if (Room != null)
                    selectedTab?.Load(Room);

                selectedTab?.Select();

                Notify(nameof(SelectedTab));
            }
        }
        /// <summary>
        /// Derived classes must assign ReportManager before Reports is read.
        /// </summary>
        public IEnumerable<IReportDropDownViewModel> Reports => reportManager.Reports;

        private ReportDropDownManagerBase<TRoom> reportManager;

        public ReportDropDownManagerBase<TRoom> ReportManager
        {
            get { return reportManager; }
            protected set { this.reportManager = value; }
        }

        public abstract string Caption { get; }
        public abstract object Icon { get; }

        /// <summary>
        /// Publishes the room as the global selection, then loads it under a wait cursor; it always
        /// reports success to the navigator.
        /// </summary>
        public bool LoadNextPrev(TRoom room)
        {
            globalMediator.For<TRoom>().Selection.Set(room);
            using (new WaitCursor())
            {
                Load(room);
            }

            return true;
        }

        /// <summary>
        /// Wraps forward: with three tabs, index 2 goes to index 0. Nothing happens when the
        /// selected tab is not in Tabs.
        /// </summary>
        public void NextTab()
        {
            var idx = Tabs.IndexOf(SelectedTab);
            if (idx >= 0)
            {
                SelectedTab = (Tabs.Count - 1 > idx) ? Tabs[idx + 1] : Tabs[0];
            }
        }

        /// <summary>
        /// Wraps backward: index 0 goes to the last tab, and an index of -1 (selection not found)
        /// also goes to the last tab.
        /// </summary>
        public void PrevTab()
        {
            var idx = Tabs.IndexOf(SelectedTab);
            SelectedTab = (idx > 0) ? Tabs[idx - 1] : Tabs[Tabs.Count - 1];
        }

        /// <summary>
        /// Order matters. The tabs provider receives the new room and the previous Room before Room
        /// is replaced. After that the dialog selection is set and only the selected tab is loaded,
        /// so SelectedTab must already be set.
        /// </summary>
        public void Load(TRoom room)
        {
            tabsProvider.Load(room, Room);
            Room = room;

            dialogMediator.For<TRoom>().Selection.Set(room);

            SelectedTab.Load(room);

            Notify(() => Caption);
            Notify(() => Tabs);
            SaveCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Publishes a selection of any reference type on the dialog mediator; derived classes may
        /// extend this.
        /// </summary>
        public virtual void LoadSelection<T>(IEnumerable<T> dialogSelection)
            where T : class
        {
            dialogMediator.For<T>().Selection.Set(dialogSelection);
        }

        /// <summary>
        /// Removes this instance's handlers from the global mediator, destroys every tab, then
        /// destroys the selected tab.
        /// </summary>
        public void Unload()
        {
            globalMediator.RemoveAllHandlersFor(this);

            Tabs.ForEach(t => t.Destroy());

            SelectedTab.Destroy();
        }

        /// <summary>
        /// The navigator starts from the current Room, so it reflects whatever room was loaded
        /// last.
        /// </summary>
        public void EnableNextPrevNavigation(IList<TRoom> rooms)
        {
            nextPrevNavigator.SetScope(rooms);
            nextPrevNavigator.SetCurrent(Room);
        }

        private bool Save()
        {
            if (!CanSave())
            {
                return false;
            }

            // The changed tabs are captured before the edit runs. If neither the room nor any tab
            // has changes, Save returns true without persisting anything.
            var tabsWithChanges = Tabs.Where(tab => tab.HasChanges()).AsList();
            var tabsHaveChanges = tabsWithChanges.Any();

            if (!Room.IsModified && !tabsHaveChanges)
            {
                return true;
            }

            var persister = new DbItemPersisterBase<TRoom>(dbItemMapper, sqlExecuter);

            // Inside the global TRoom edit operation, each changed tab saves before the room
            // itself is persisted. The operation's result is returned.
            return globalMediator.For<TRoom>().Edit.Execute(new[] { Room }, r =>
            {
                tabsWithChanges.ForEach(t => t.Save());

                return persister.Save(r);
            });
        }

        private bool CanSave()
        {
            return true;
        }

        /// <summary>
        /// When the change check refuses, a CancelEventArgs argument is marked cancelled so a
        /// pending close can be stopped; any other argument just returns. Otherwise Close runs.
        /// </summary>
        private void CloseWindow(object args)
        {
            if (!CheckAndPromptForChanges())
            {
                var cancelArgs = args as CancelEventArgs;
                if (cancelArgs != null)
                {
                    cancelArgs.Cancel = true;
                }
                return;
            }

            Close();
        }

        private bool CheckAndPromptForChanges()
        {
            return CheckAndPromptForChanges(System.Windows.MessageBoxButton.YesNoCancel);
        }

        private bool CheckAndPromptForChangesYesNo()
        {
            return CheckAndPromptForChanges(System.Windows.MessageBoxButton.YesNo);
        }

        private bool CheckAndPromptForChanges(System.Windows.MessageBoxButton boxType)
        {
            // Users below Limited rights (those who may create sheets) are never prompted and their changes are dropped
            // silently; this method always returns true for them.
            if (!userPermission.RoomRights.HasAtLeast(PermissionLevel.Limited) || !IsModifed()) return true;

            // Cancel returns false. No reloads the room and returns true. Yes returns the result
            // of Save. Any other result returns true.
            var promptResult = PromptForSaveOrDiscardChanges(boxType);

            switch (promptResult)
            {
                case System.Windows.MessageBoxResult.Cancel:
                    return false;

                case System.Windows.MessageBoxResult.No:
                    ReloadRoom();
                    break;

                case System.Windows.MessageBoxResult.Yes:
                    return Save();

                default:
                    break;
            }

            return true;
        }

        /// <summary>
        /// Discards edits by reloading Room through the item builder for TRoom, then fires the
        /// dialog mediator's after-edit notification for Room.
        /// </summary>
        private void ReloadRoom()
        {
            itemMapperBuilderFactory.Get<TRoom>().Reload(Room);
            dialogMediator.For<TRoom>().Edit.FireAfter(Room);
        }

        /// <summary>
        /// Tab changes are checked first, and Room may be null before the first Load.
        /// </summary>
        private bool IsModifed()
        {
            if (Tabs.Any(tab => tab.HasChanges()))
            {
                return true;
            }

            if (Room != null && Room.IsModified)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Shows a localized save-or-discard prompt, owned by this view model, with the requested
        /// button set.
        /// </summary>
        private System.Windows.MessageBoxResult PromptForSaveOrDiscardChanges(System.Windows.MessageBoxButton boxType)
        {
            return dialogService.ShowMessageBox(
                this,
                Languages.Language.GetLang("LANG_ASK_TO_SAVE_CHANGES"),
                Languages.Language.GetLang("LANG_WARNING"),
                boxType,
                System.Windows.MessageBoxImage.Information);
        }
    }
}
