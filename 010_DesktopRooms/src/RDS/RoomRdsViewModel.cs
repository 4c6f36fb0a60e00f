/*
 * Edits the room data sheet fields of the selected rooms, either live for today or as history for
 * an earlier date. Setting RdsSelectedDate reloads: Load keeps only rooms whose RdsType is not
 * None, builds one manager per room and lists their ids, and RefreshView raises change
 * notifications. When the date is not today, each manager is a history manager carrying that date.
 * The view filter comes from the shared filter manager; the constructor subscribes to its change
 * event, and Cleanup detaches it. Saving runs the binder's managers through the scope's edit
 * command and then fires the after-edit notification for the rooms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.DynGui;
using Desktop.Common.Filter;
using Domain;
using Domain.DynGui;
using Domain.Services.DynGUI;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Languages;
using IRoomRdsViewFilterManager = Domain.IRoomRdsViewFilterManager;

namespace Desktop.Rooms.RDS
{
    public class RoomRdsViewModel : DynGuiControlViewModel
    {
        private readonly Mediator scope;
        private readonly IUserPermission user;
        private readonly IRoomRdsViewFilterManager viewFilterManager;
        private readonly Func<IRoomRdsFieldDataManager> getRoomRdsFieldDataManager;
        private readonly Func<IRoomRdsFieldHistoryDataManager> getRoomRdsFieldHistoryDataManager;
        private readonly IMessageBoxService messageBoxService;
        private DateTime rdsSelectedDate;
        private IReadOnlyCollection<Room> rooms = ReadOnlyList<Room>.Empty;

        public RoomRdsViewModel(
            Mediator scope,
            IUserPermission user,
            IRoomRdsViewFilterManager viewFilterManager,
            Func<IRoomRdsFieldDataManager> getRoomRdsFieldDataManager,
            Func<IRoomRdsFieldHistoryDataManager> getRoomRdsFieldHistoryDataManager,
            IMessageBoxService messageBoxService,
            IWindowCacheProvider windowCacheProvider)
            : base(user.RdsFlags)
        {
            this.scope = scope;
            this.user = user;
            this.viewFilterManager = viewFilterManager;
            this.getRoomRdsFieldDataManager = getRoomRdsFieldDataManager;
            this.getRoomRdsFieldHistoryDataManager = getRoomRdsFieldHistoryDataManager;
            this.messageBoxService = messageBoxService;
            // Assigning RdsSelectedDate runs Load and RefreshView, so the selection is loaded
            // during construction, before ViewFilter is set below.
            RdsDisplayDateEnd = RdsSelectedDate = DateTime.Today;
            CurrentRdsViewFilterChanged = new WeakEvent();
            WindowCache = windowCacheProvider.RdsWindowCache;

            // Subscribed here and removed in Cleanup; while it is attached, every change to the
            // current filter replaces ViewFilter and re-raises CurrentRdsViewFilterChanged.
            this.viewFilterManager.CurrentViewFilterChanged += OnCurrentRdsViewFilterChanged;
            ViewFilter = GetViewFilter();
        }
        public WindowCache WindowCache { get; }

        public WeakEvent CurrentRdsViewFilterChanged { get; set; }

        public DateTime RdsSelectedDate
        {
            get { return rdsSelectedDate; }
            set
            {
                // Every assignment reloads and notifies, even when the date is unchanged.
                rdsSelectedDate = value;
                Load();
                RefreshView();
            }
        }

        public DateTime RdsDisplayDateEnd { get; set; }

        /// <summary>
        /// Any selected room whose data sheet comes from a template (it is edited on the template)
        /// makes the whole view read-only, as does an empty selection or read-only room rights.
        /// </summary>
        public override bool IsReadOnly => rooms.Empty() || user.RoomRights.IsReadOnly() || rooms.Any(room => room.RdsType == RDSStatus.FromTemplate);

        /// <summary>
        /// Up to two rooms show number and name; three or more show only the function numbers. The
        /// parts are joined with ", " and passed to Truncate with a limit of 40 and an ellipsis.
        /// </summary>
        public override string Label => rooms.Empty() ? Language.GetLang("LANG_NO_SELECTION") : string.Join(", ", (rooms.Count <= 2 ? rooms.Select(a => a.FunctionNumberAndName) : rooms.Select(rt => rt.RoomFunctionNumber))).Truncate(40, "...");

        public override void AskToSave()
        {
            if (!HasUnsavedChanges() || IsReadOnly)
            {
                return;
            }
            if (messageBoxService.Confirm(Language.GetLang("LANG_DATA_CHANGED_DESC"), Language.GetLang("LANG_RFP") + ":  " + Language.GetLang("LANG_DATA_CHANGED_CAPTION")))
            {
                DoSave();
            }
        }

        public void Cleanup()
        {
            viewFilterManager.CurrentViewFilterChanged.RemoveHandlerFor(this);
        }

        public override void Load()
        {
            // Rooms with RdsType None are dropped, so they count neither for IsReadOnly, Label nor
            // saving; selecting only such rooms yields an empty list and a read-only view.
            rooms = scope.For<Room>().Selection.Get().Where(r => r.RdsType != RDSStatus.None).ToList();
            // This is an exact equality test against DateTime.Today, so only midnight of the
            // current day gets live managers. For example, yesterday gives one history manager per
            // room, each told that date.
            FieldDataManagers = RdsSelectedDate == DateTime.Today
                ? rooms.Select(a => (IFieldDataManager)getRoomRdsFieldDataManager()).ToList()
                : rooms.Select(
                    a =>
                    {
                        var manager = getRoomRdsFieldHistoryDataManager();
                        manager.SetSelectedDate(RdsSelectedDate);
                        return (IFieldDataManager)manager;
                    }).ToList();
            VOItems = rooms.Select(r => r.Id).ToList();
        }

        public override void Save()
        {
            if (!HasUnsavedChanges() || IsReadOnly)
            {
                return;
            }
            DoSave();
            // Announced after DoSave for the rooms in the current load, so room listeners can
            // react to the edit.
            scope.For<Room>().Edit.FireAfter(rooms);
        }

        public bool HasUnsavedChanges()
        {
            return rooms.Any() && FieldDataBinder != null && FieldDataBinder.HasAnyFieldDataChanged();
        }

        public void RefreshView()
        {
            Notify(() => FieldDataManagers);
            Notify(() => ViewFilter);
            Notify(() => VOItems);
        }

        private IViewFilter GetViewFilter()
        {
            return viewFilterManager.GetCurrentViewFilter();
        }

        /// <summary>
        /// Keeps this view model's filter in step with the manager and passes the change on to its
        /// own subscribers.
        /// </summary>
        private void OnCurrentRdsViewFilterChanged()
        {
            ViewFilter = GetViewFilter();
            CurrentRdsViewFilterChanged.Fire();
        }

        private void DoSave()
        {
            var items = FieldDataBinder.Managers.OfType<IRoomRdsFieldDataManager>();
            if (!scope.For<IRoomRdsFieldDataManager>().Edit.Execute(items, x => FieldDataBinder.SaveItem(x), this))
            {
                messageBoxService.Error(Language.GetLang("LANG_SAVING_DYN_GUI_FAILED"));
            }
        }
    }
}
