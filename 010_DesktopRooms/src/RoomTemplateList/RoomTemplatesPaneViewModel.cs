using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.DialogServices.DialogConfigurations;
using Desktop.Common.MainViews;
using Desktop.Common.Panes;
using Desktop.Rooms.RoomTemplates;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.Syntax;
using Languages;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Rooms.RoomTemplateList
{
    /// <summary>
    /// The room template perspective's main pane: one template list per kind - standard rooms, RDS
    /// templates and, with equipment read rights, the equipment templates of each item list type the
    /// user may see. The selected list tells the type selector which kind a new template gets.
    /// </summary>
    public class RoomTemplatesPaneViewModel : BasePaneViewModel<RoomTemplatesPaneView>
    {
        private readonly IRoomTemplateTypeSelector typeSelector;
        private RoomTemplateListViewModel selectedList;

        public RoomTemplatesPaneViewModel(
            Mediator scope,
            IPerspectiveModule module,
            IUserPermission userPermission,
            IItemCache cache,
            IRoomTemplateTypeSelector typeSelector,
            Func<string, Maybe<RoomTemplateCommandProvider>, Maybe<EquipmentListType>, ShowType, RoomTemplateListViewModel> createList)
            : base(new RoomTemplatesPaneView(), scope, module)
        {
            this.typeSelector = typeSelector;
            var lists = new List<RoomTemplateListViewModel>
            {
                createList(Language.GetLang("LANG_STANDARD_ROOMS"), Maybe<RoomTemplateCommandProvider>.Nothing, Maybe<EquipmentListType>.Nothing, ShowType.Standard),
                createList(Language.GetLang("LANG_RDS_VALUES"), Maybe<RoomTemplateCommandProvider>.Nothing, Maybe<EquipmentListType>.Nothing, ShowType.Unique)
            };
            if (userPermission.EquipmentRights.HasReadPermission())
            {
                lists.AddRange(cache.Items<EquipmentListType>()
                    .Where(userPermission.CanSeeEquipmentList)
                    .Select(type => createList(type.Name, Maybe<RoomTemplateCommandProvider>.Nothing, type, ShowType.Room)));
            }

            Lists = lists;
            CanClosePane = false;
        }

        public IList<RoomTemplateListViewModel> Lists { get; }

        /// <summary>
        /// Only the selected list is visible (it alone opens highlighted templates and takes in
        /// added ones); selecting it sets the kind new templates get.
        /// </summary>
        public RoomTemplateListViewModel SelectedList
        {
            get { return selectedList; }
            set
            {
                if (value == null || value == selectedList) return;
                if (selectedList != null) selectedList.IsPaneVisible = false;
                selectedList = value;
                typeSelector.SetSelection(value.SelectedTemplateType, value.EquipmentListType);
                value.Initialize();
                value.IsPaneVisible = true;
                Notify(() => SelectedList);
            }
        }

        protected override string PaneName => Language.GetLang("LANG_TEMPLATES");

        protected override void Focused()
        {
        }

        protected override void OnShown()
        {
            base.OnShown();
            SelectedList = selectedList ?? Lists.First();
        }
    }
}
