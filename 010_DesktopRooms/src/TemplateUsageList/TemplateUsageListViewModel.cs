/*
 * Lists the rooms that use the currently selected room templates. A template selection event, or
 * the pane becoming visible, runs OnRoomTemplateSelected. That method updates the title and then
 * either clears the context filter or loads rooms through a filter built from those templates.
 * Default columns are function number, number, name and RDS status, plus one equipment status
 * column per list type when the user has equipment read rights. Rows sort by function number
 * ascending. Highlighting a room publishes a request to open it in the room dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Desktop.Common.Events;
using Desktop.Common.Lists;
using Desktop.Common.MainViews;
using Desktop.Common.PaneTitles;
using Domain;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Extensions;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Rooms.TemplateUsageList
{
  public class TemplateUsageListViewModel : ListViewModel<Room>
  {
    private readonly TemplateUsageListViewModelContextMenuItemsProvider contextMenuItemsProvider;
    private readonly IUserPermission userPermission;
    private readonly IItemCache cache;
    private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
    private readonly ITemplateUsageFilterBuilder usageFilterBuilder;

    public TemplateUsageListViewModel(
      Mediator scope,
      ParametricItemListConfiguration configuration,
      IProject project,
      TemplateUsageListViewModelContextMenuItemsProvider contextMenuItemsProvider,
      IUserPermission userPermission,
      IItemCache cache,
      IPerspectiveModule perspectiveModule,
      IItemPropertyMapperFactory itemPropertyMapperFactory,
      IDbItemBuilderFactory itemMapperBuilderFactory,
      IColumnBuilder<Room> columnBuilder,
      ITitleGenerationRules titleGenerationRules,
      ITemplateUsageFilterBuilder usageFilterBuilder,
      IListExporter listExporter)
      : base(
        scope,
        configuration,
        project,
        perspectiveModule,
        itemMapperBuilderFactory,
        columnBuilder,
        titleGenerationRules,
#pragma warning disable 618
        new ParametricItemViewModelFactory<Room, ParametricItemListItemViewModel<Room>>(),
#pragma warning restore 618
        listExporter)
    {
      this.contextMenuItemsProvider = contextMenuItemsProvider;
      this.userPermission = userPermission;
      this.cache = cache;
      this.itemPropertyMapperFactory = itemPropertyMapperFactory;
      this.usageFilterBuilder = usageFilterBuilder;
    }

    /// <summary>
    /// Rebuilt on every read from the current room selection, so the menu always matches what is
    /// selected at that moment.
    /// </summary>
    public override IList<ContextMenuItemViewModel> ContextMenuItems
      => contextMenuItemsProvider.GetMenuItems(Scope.For<Room>().Selection.Get()).ToList();

    public override string PaneName 
      => Languages.Language.GetLang("LANG_TEMPLATE_USAGE");

    public override void OnIsVisibleChanged()
    {
      // A hidden pane does nothing. On becoming visible, it reads the template selection directly
      // from the scope instead of waiting for the next selection event.
      if (!IsPaneVisible) return;
      OnRoomTemplateSelected(Scope.For<RoomTemplate>().Selection.Get().ToList());
    }

    protected override List<Infrastructure.ORM.Attribute.DbAttributeDefinition> GetAttributeDefinitions()
    {
      var roomMapper = itemPropertyMapperFactory.Get<Room>();
      var definitions = base.GetAttributeDefinitions();

      // Adds one status attribute for each equipment list type the user may see. Property ids
      // follow "equipment_status_{id}", so list type 3 maps to "equipment_status_3". First throws
      // if the mapper has no matching property.
      foreach (var equipmentListType in cache.Items<EquipmentListType>().Where(l => userPermission.CanSeeEquipmentList(l)))
      {
        definitions.Add(roomMapper.GetAllDbProperties().First(p => p.StringId == "equipment_status_{0}".FormatWith(equipmentListType.Id)));
      }

      return definitions;
    }

    protected override void OnInitialize()
    {
      base.OnInitialize();
      
      // The sort key is the mapper's StringId for RoomFunctionNumber rather than the C# property
      // name.
      var sortDescriptions = new SortDescriptionCollection
      {
        new SortDescription(itemPropertyMapperFactory.Get<Room>().GetProperty(x => x.RoomFunctionNumber).StringId, ListSortDirection.Ascending)
      };
      SortDescription = sortDescriptions;
    }

    protected override void OnSubscribeToEvents()
    {
      base.OnSubscribeToEvents();
      SelectionEventHandler.Add<RoomTemplate>(OnRoomTemplateSelected);
      // This highlight handler is removed again on unsubscribe, so it counts toward the
      // subscriber check in OpenRoom only while subscribed.
      Scope.For<Room>().Selection.Highlight.After += OpenRoom;
    }

    protected override void OnUnsubscribeFromEvents()
    {
      base.OnUnsubscribeFromEvents();
      SelectionEventHandler.RemoveAllHandlersFor<RoomTemplate>();
      Scope.For<Room>().Selection.Highlight.After -= OpenRoom;
    }

    protected override void SetInitialDefaultColumns(IColumnBuilder<Room> columnBuilder)
    {
      var attributeDefinitions = itemPropertyMapperFactory.Get<Room>().GetAllProperties();

      columnBuilder.SetDefaultColumn<string>(x => x.RoomFunctionNumber, 100);
      columnBuilder.SetDefaultColumn<string>(x => x.Number, 100);
      columnBuilder.SetDefaultColumn<string>(x => x.FullName, 225);
      columnBuilder.SetDefaultColumn(attributeDefinitions.First(p => p.StringId == RoomPropertyMapperIds.RdsStatus), 130);
      
      // Status columns are added for every equipment list type once the user has equipment read
      // rights, using the same "equipment_status_{id}" lookup as above.
      if (userPermission.EquipmentRights.HasReadPermission())
      {
        foreach (var equipmentList in cache.Items<EquipmentListType>())
        {
          var attributeDefinition = attributeDefinitions.First(p => p.StringId == "equipment_status_{0}".FormatWith(equipmentList.Id));
          columnBuilder.SetDefaultColumn(attributeDefinition, 130);
        }
      }

    }

    private void OnRoomTemplateSelected(IList<RoomTemplate> selectedRoomTemplates)
    {
      TitleController.UpdateSelectionTitleBasedOn(selectedRoomTemplates);

      // An empty template selection clears the filter instead of loading with an empty filter.
      if (selectedRoomTemplates.Empty())
      {
        ClearContextFilter();
        return;
      }

      // The usage filter builder turns the selected templates into the load filter, and Load
      // replaces the listed rooms with the rooms it returns.
      Load(usageFilterBuilder.CreateFilter(selectedRoomTemplates));
    }

    private void OpenRoom(IEnumerable<Room> rooms)
    {
      // Publishes only when this handler is the sole subscriber to the highlight event. For
      // example, with two subscribers the count is 2 and nothing happens.
      if (Scope.For<Room>().Selection.Highlight.After.NumberOfSubscribers != 1) return;
      if (rooms.Empty()) return;

      // Only the first highlighted room is opened, and every room currently in the list is passed
      // along with it.
      Messenger.GlobalMessenger.Publish(new RequestRoomDialog<Room>(rooms.First(), Items.Select(i => i.Item)));
    }
  }
}
