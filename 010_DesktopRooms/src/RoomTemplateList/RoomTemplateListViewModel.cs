/*
 * List view model for room templates that shows one kind of template, chosen by
 * SelectedTemplateType and, for equipment templates, by EquipmentListType. The whole list is
 * reloaded on the initial load and on each RefreshRoomTemplatesEvent. It is also reloaded after an
 * edit when an edited template's presence in the grid no longer matches ItemBelongsInThisList.
 * While the pane is visible, highlighting templates asks for the room dialog of the first one. The
 * handler for this is attached and removed through IsPaneVisible and removed again on unsubscribe.
 * The Delete and Copy keys run the same commands as the context menu.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.DialogServices.DialogConfigurations;
using Desktop.Common.Events;
using Desktop.Common.Lists;
using Desktop.Common.MainViews;
using Desktop.Common.PaneTitles;
using Desktop.Rooms.RoomTemplates;
using Desktop.Rooms.RoomTemplates.Commands;
using Domain;
using Domain.Services.Rooms;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure.Notification;
using static Frontend.Infrastructure.Notification.Messenger;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Languages;

namespace Desktop.Rooms.RoomTemplateList
{
    public sealed class RoomTemplateListViewModel : ListViewModel<RoomTemplate>, IRoomTemplateListViewModel
    {
        private readonly string title;
        private readonly IRoomTemplateService roomTemplateService;
        private readonly Maybe<RoomTemplateCommandProvider> commandProvider;
        private readonly IUserPermission userPermission;
        private readonly RoomTemplateContextMenu contextMenu;
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;

        public RoomTemplateListViewModel(Mediator scope, ParametricItemListConfiguration configuration, IUserPermission userPermission, IProject project, 
                                                string title, IPerspectiveModule perspectiveModule, IRoomTemplateService roomTemplateService, 
                                                Maybe<RoomTemplateCommandProvider> commandProvider, Maybe<EquipmentListType> equipmentListType, ShowType typeToShow,
                                                RoomTemplateContextMenu contextMenu, IDbItemBuilderFactory itemMapperBuilderFactory, IColumnBuilder<RoomTemplate> columnBuilder,
                                                ITitleGenerationRules titleGenerationRules, IItemPropertyMapperFactory itemPropertyMapperFactory, Frontend.Controls.WPF.Lists.IListExporter listExporter) 
            : base(scope, configuration, project, perspectiveModule, itemMapperBuilderFactory, columnBuilder, titleGenerationRules, new ParametricItemViewModelFactory<RoomTemplate, ParametricItemListItemViewModel<RoomTemplate>>(), listExporter)
        {
            this.title = title;
            this.roomTemplateService = roomTemplateService;
            this.commandProvider = commandProvider;
            EquipmentListType = equipmentListType;
            SelectedTemplateType = typeToShow;
            this.userPermission = userPermission;
            this.contextMenu = contextMenu;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            CanClosePane = false;
        }

        /// <summary>
        /// The menu is rebuilt on every read from the current RoomTemplate selection. ToList turns
        /// the lazy sequence into a list snapshot.
        /// </summary>
        public override IList<ContextMenuItemViewModel> ContextMenuItems => contextMenu.GetMenuItems(Scope.For<RoomTemplate>().Selection.Get()).ToList();
        /// <summary>
        /// When title is null or empty, the localized standard-rooms text is used instead.
        /// </summary>
        public override string PaneName => !string.IsNullOrEmpty(title) ? title : Language.GetLang("LANG_STANDARD_ROOMS");
        public override bool IsPaneVisible
        {
            get { return base.IsPaneVisible; }
            // The base value is stored first and then read back through the getter. The handler
            // therefore follows what the base setter kept, not the raw value.
            set
            {
                base.IsPaneVisible = value;

                if (IsPaneVisible)
                {
                    Scope.For<RoomTemplate>().Selection.Highlight.After += OpenRoomTemplate;
                }
                else
                {
                    Scope.For<RoomTemplate>().Selection.Highlight.After.RemoveHandler(OpenRoomTemplate);
                }
            }
        }

        /// <summary>
        /// FirstOrDefault gives null when no column has the StringId "room_func_no".
        /// </summary>
        public override IGridListViewColumnDefinition CurrentSortColumn => ColumnDefinitions.ColumnCollection.FirstOrDefault(column => column.StringId == "room_func_no");
        public Maybe<EquipmentListType> EquipmentListType { get; }
        public ShowType SelectedTemplateType { get; }

        /// <summary>
        /// Items added while the pane is hidden are not passed to the base list, so they only
        /// appear after a later reload.
        /// </summary>
        public override void OnAdded(IList<RoomTemplate> addedItems)
        {
            if (IsPaneVisible)
            {
                base.OnAdded(addedItems);
            }
        }

        /// <summary>
        /// For example, a template that is in the grid but no longer belongs, or one that now
        /// belongs but is missing, triggers one full reload. When the two flags agree, nothing more
        /// happens. When SelectedTemplateType is All, the first edited item makes
        /// ItemBelongsInThisList throw NotSupportedException.
        /// </summary>
        protected override void OnEdited(IEnumerable<RoomTemplate> editedItems)
        {
            base.OnEdited(editedItems);
            // Every edited item is checked, and the first one that needs a reload triggers it.
            foreach (var edited in editedItems)
            {
                bool existsInGrid = Items.Any(vm => vm.Item.Id == edited.Id);
                bool belongs = ItemBelongsInThisList(edited);

                if (existsInGrid != belongs)
                {
                    ReloadAll();
                    return;
                }
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // The sort key is the mapped StringId of RoomFunctionNumber, ascending, so templates
            // are listed by function number from the start.
            var sortDescs = new SortDescriptionCollection { new SortDescription(itemPropertyMapperFactory.Get<RoomTemplate>().GetProperty(x => x.RoomFunctionNumber).StringId, ListSortDirection.Ascending) };
            SortDescription = sortDescs;
        }

        protected override void OnInitialDataLoad()
        {
            base.OnInitialDataLoad();
            // The base load runs first, then every item is fetched again.
            ReloadAll();
        }

        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();
            // Every refresh event reloads the full list rather than applying a change.
            GlobalMessenger.SubscribeTo<RefreshRoomTemplatesEvent>(_ =>
            {
                ReloadAll();
            });
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            // This removes the handler from Selection.Highlight, where IsPaneVisible attaches it.
            Scope.For<RoomTemplate>().Selection.Highlight.After.RemoveHandler(OpenRoomTemplate);

            GlobalMessenger.UnsubscribeFrom<RefreshRoomTemplatesEvent>(this);
        }

        protected override void SetInitialDefaultColumns(IColumnBuilder<RoomTemplate> columnBuilder)
        {
            // Default widths are 100 for function number, 200 for name and 100 for program area.
            // Each icon column maps its boolean to an icon name, or to an empty string when the
            // value is false.
            columnBuilder.SetDefaultColumn(x => x.RoomFunctionNumber, 100);
            columnBuilder.SetDefaultColumn(x => x.Name, 200);
            columnBuilder.SetDefaultColumn(x => x.ProgramArea, 100);
            columnBuilder.AddIconFor("has_docs", b => b ? "DocumentIcon" : string.Empty);
            columnBuilder.AddIconFor("has_images", b => b ? "ImageIcon" : string.Empty);
            columnBuilder.AddIconFor("has_note", hasNote => hasNote ? "NoteIcon" : string.Empty);
        }

        protected override void HandleKeyCommand(KeyCommand command)
        {
            // The base handles the key first. Only Delete and Copy build a command here, each a
            // new instance tied to the current Scope. Other keys leave cmd null, and a command
            // whose CanExecute(null) is false is not run.
            base.HandleKeyCommand(command);

            DesktopCommand cmd = null;
            switch (command)
            {
                case Frontend.Controls.WPF.Lists.KeyCommand.DELETE:
                    cmd = new DeleteRoomTemplateCommand(Scope, userPermission, roomTemplateService);
                    break;
                case Frontend.Controls.WPF.Lists.KeyCommand.COPY:
                    cmd = new CopyRoomTemplateCommand(Scope, userPermission, roomTemplateService);
                    break;
            }

            if (cmd != null && cmd.CanExecute(null))
            {
                cmd.Execute(null);
            }
        }

        private void OpenRoomTemplate(IEnumerable<RoomTemplate> roomTemplates)
        {
            // Nothing is published for an empty highlight. Otherwise only the first template is
            // opened on the Core tab, with every item currently in the list passed along as the
            // dialog's item set.
            if (roomTemplates.Empty()) return;
            GlobalMessenger.Publish(new RequestRoomDialog<RoomTemplate>(roomTemplates.First(), Items.Select(i => i.Item), RoomDialogTabType.Core, 0));
        }

        /// <summary>
        /// Room needs TemplateType technically equal to "E" and a present EquipmentListType whose
        /// Id matches the template's EquipmentListTypeId. Standard needs a null TemplateType, and
        /// Unique needs "R". For example, an "R" template is false in a Standard list. All throws
        /// NotSupportedException, and any other value throws ArgumentOutOfRangeException.
        /// </summary>
        private bool ItemBelongsInThisList(RoomTemplate template)
        {
            var belongs = false;
            switch (SelectedTemplateType)
            {
                case ShowType.Room:
                    belongs = template.TemplateType != null && template.TemplateType.TechnicalEquals("E") && EquipmentListType.HasValue && EquipmentListType.Value.Id == template.EquipmentListTypeId;
                    break;
                case ShowType.All:
                    throw new NotSupportedException("Unable to decide what to do with ShowType value 'All' in RoomTemplate list.");
                case ShowType.Standard:
                    belongs = template.TemplateType == null;
                    break;
                case ShowType.Unique:
                    belongs = template.TemplateType != null && template.TemplateType.TechnicalEquals("R");
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return belongs;
        }
    }
}
