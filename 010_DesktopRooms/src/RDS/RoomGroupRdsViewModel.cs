/*
 * Edits the room data sheet fields of the room groups selected in the mediator scope. Load reads
 * the selection, creates one field data manager per group, lists the group ids and picks a view
 * filter by group type, and RefreshView raises change notifications for those values. Save and
 * AskToSave share one guard and both save through DoSave, which runs the binder's managers through
 * the scope's edit command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.DynGui;
using Domain;
using Domain.DynGui;
using Domain.Services.DynGUI;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Rooms.RDS
{
    public class RoomGroupRdsViewModel : DynGuiControlViewModel
    {
        private readonly Mediator scope;
        private readonly IUserPermission user;
        private readonly IRoomGroupRdsViewFilterManager viewFilterManager;
        private readonly Func<IRoomGroupRdsFieldDataManager> fieldManagerFunc;
        private readonly IMessageBoxService messageBoxService;
        private IList<RoomGroup> roomGroups = new List<RoomGroup>();

        public RoomGroupRdsViewModel(Mediator scope, IUserPermission user, IRoomGroupRdsViewFilterManager viewFilterManager, Func<IRoomGroupRdsFieldDataManager> fieldManagerFunc, IMessageBoxService messageBoxService, IWindowCacheProvider windowCacheProvider)
            : base(user.RdsFlags)
        {
            this.scope = scope;
            this.user = user;
            this.viewFilterManager = viewFilterManager;
            this.fieldManagerFunc = fieldManagerFunc;
            this.messageBoxService = messageBoxService;
            WindowCache = windowCacheProvider.RdsWindowCache;
        }

        public WindowCache WindowCache { get; }

        /// <summary>
        /// Read-only when nothing is selected, when the rights forbid editing, or when
        /// GetViewFilter found no single group type (a null filter) or returned a filter with no
        /// elements; both save paths return early in that case.
        /// </summary>
        public override bool IsReadOnly => roomGroups.Empty() || user.RoomRights.IsReadOnly() || ViewFilter == null || ViewFilter.FilterElements.Empty();

        /// <summary>
        /// An empty selection shows the no-selection text; otherwise the group names are joined
        /// with ", " and passed to Truncate with a limit of 40 and an ellipsis.
        /// </summary>
        public override string Label => roomGroups.Empty() ? Language.GetLang("LANG_NO_SELECTION") : string.Join(", ", (roomGroups.Count <= 2 ? roomGroups.Select(a => a.Name) : roomGroups.Select(rt => rt.Name))).Truncate(40, "...");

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
        }

        public override void Load()
        {
            roomGroups = scope.For<RoomGroup>().Selection.Get().ToList();
            // A fresh manager is created for each selected group, from the same list as VOItems,
            // so position n in both refers to the same group; three groups give three managers.
            FieldDataManagers = roomGroups.Select(a => (IFieldDataManager)fieldManagerFunc()).ToList();
            VOItems = roomGroups.Select(rg => rg.Id).ToList();
            ViewFilter = GetViewFilter();
        }

        public override void Save()
        {
            if (!HasUnsavedChanges() || IsReadOnly)
            {
                return;
            }
            DoSave();
        }

        public bool HasUnsavedChanges()
        {
            return roomGroups.Any() && FieldDataBinder != null && FieldDataBinder.HasAnyFieldDataChanged();
        }

        public void RefreshView()
        {
            Notify(() => FieldDataManagers);
            Notify(() => ViewFilter);
            Notify(() => VOItems);
        }

        private IViewFilter GetViewFilter()
        {
            IViewFilter filter = null;
            var selectedRoomGroups = scope.For<RoomGroup>().Selection.Get();
            var selectedRoomGroupTypes = scope.For<RoomGroupType>().Selection.Get();

            // Exactly one selected group decides by its own GroupType; otherwise exactly one
            // selected group type is used, so two groups plus one type selects that type's filter.
            // Anything else leaves the filter null.
            if (!selectedRoomGroups.IsNullOrEmpty() && selectedRoomGroups.Count == 1)
            {
                filter = viewFilterManager.GetViewFilterForGroupType(selectedRoomGroups.First().GroupType);
            }
            else if (!selectedRoomGroupTypes.IsNullOrEmpty() && selectedRoomGroupTypes.Count == 1)
            {
                filter = viewFilterManager.GetViewFilterForGroupType(selectedRoomGroupTypes.First());
            }
            return filter;
        }

        private void DoSave()
        {
            var items = FieldDataBinder.Managers.OfType<IRoomGroupRdsFieldDataManager>().ToList();
            // Only managers of the room group kind are passed; the edit command calls SaveItem for
            // each one, and a false result shows the saving-failed error.
            if (!scope.For<IRoomGroupRdsFieldDataManager>().Edit.Execute(items, x => FieldDataBinder.SaveItem(x), this))
            {
                messageBoxService.Error(Language.GetLang("LANG_SAVING_DYN_GUI_FAILED"));
            }
        }
    }
}
