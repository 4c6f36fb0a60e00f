/*
 * Edits the room data sheet fields of the room templates selected in the mediator scope. Load
 * creates one field data manager per selected template and lists their ids in the same order. The
 * view filter follows the shared room filter manager through a subscription made in the
 * constructor and removed by Cleanup. Save and AskToSave skip unchanged or read-only state and
 * save through DoSave, which runs the binder's template managers through the scope's edit command
 * and reports failure in a message box.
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
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Languages;
using IRoomRdsViewFilterManager = Domain.IRoomRdsViewFilterManager;

namespace Desktop.Rooms.RDS
{
    public class RoomTemplateRdsViewModel : DynGuiControlViewModel
    {
        private readonly Mediator scope;
        private readonly IUserPermission user;
        private readonly IRoomRdsViewFilterManager viewFilterManager;
        private readonly Func<IRoomTemplateRdsFieldDataManager> getRoomRdsFieldDataManager;
        private readonly IMessageBoxService messageBoxService;
        private IList<RoomTemplate> roomTemplates = new List<RoomTemplate>();

        public RoomTemplateRdsViewModel(Mediator scope, IUserPermission user, IRoomRdsViewFilterManager viewFilterManager, Func<IRoomTemplateRdsFieldDataManager> getRoomRdsFieldDataManager, IMessageBoxService messageBoxService, IWindowCacheProvider windowCacheProvider)
            : base(user.RdsFlags)
        {
            this.scope = scope;
            this.user = user;
            this.viewFilterManager = viewFilterManager;
            this.getRoomRdsFieldDataManager = getRoomRdsFieldDataManager;
            this.messageBoxService = messageBoxService;
            CurrentRdsViewFilterChanged = new WeakEvent();
            WindowCache = windowCacheProvider.RdsWindowCache;

            // Each change of the current filter replaces ViewFilter and re-raises
            // CurrentRdsViewFilterChanged until Cleanup removes this handler.
            this.viewFilterManager.CurrentViewFilterChanged += OnCurrentRdsViewFilterChanged;
            ViewFilter = GetViewFilter();
        }

        public WindowCache WindowCache { get; }

        public WeakEvent CurrentRdsViewFilterChanged { get; set; }

        /// <summary>
        /// Templates are editable whenever something is selected and the rights allow it; no filter
        /// condition applies here.
        /// </summary>
        public override bool IsReadOnly => roomTemplates.Empty() || user.RoomRights.IsReadOnly();

        /// <summary>
        /// Two or fewer templates show number and name; more show function numbers only, so three
        /// templates list three numbers. Truncate then limits the text to 40 with an ellipsis.
        /// </summary>
        public override string Label => roomTemplates.Empty() ? Language.GetLang("LANG_NO_SELECTION") : string.Join(", ", (roomTemplates.Count <= 2 ? roomTemplates.Select(a => a.FunctionNumberAndName) : roomTemplates.Select(rt => rt.RoomFunctionNumber))).Truncate(40, "...");

        public override void AskToSave()
        {
            if (!HasUnsavedChanges() || IsReadOnly)
            {
                return;
            }
            // Declining skips the save and leaves the binder's changes as they are.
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
            // Load must run before HasUnsavedChanges can report anything, since an empty list
            // makes it false.
            roomTemplates = scope.For<RoomTemplate>().Selection.Get();
            FieldDataManagers = roomTemplates.Select(a => (IFieldDataManager)getRoomRdsFieldDataManager()).ToList();
            VOItems = roomTemplates.Select(t => t.Id).ToList();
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
            return roomTemplates.Any() && FieldDataBinder != null && FieldDataBinder.HasAnyFieldDataChanged();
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

        private void OnCurrentRdsViewFilterChanged()
        {
            ViewFilter = GetViewFilter();
            CurrentRdsViewFilterChanged.Fire();
        }

        private void DoSave()
        {
            // The edit command calls SaveItem on each template manager; a false result shows the
            // saving-failed error.
            var items = FieldDataBinder.Managers.OfType<IRoomTemplateRdsFieldDataManager>().ToList();
            if (!scope.For<IRoomTemplateRdsFieldDataManager>().Edit.Execute(items, x => FieldDataBinder.SaveItem(x), this))
            {
                messageBoxService.Error(Language.GetLang("LANG_SAVING_DYN_GUI_FAILED"));
            }
        }
    }
}
