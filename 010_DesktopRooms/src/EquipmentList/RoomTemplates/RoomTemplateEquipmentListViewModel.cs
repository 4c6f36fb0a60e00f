/*
 * Room template version of the equipment list view model. It fills its rows from the template
 * occurrence provider using the currently shown column attributes and turns off column filtering.
 * It also exposes a usage message built from a count stored as a per-list attribute on the
 * selected template. Load refreshes that message after the base load. When the template lacks the
 * count attribute, it is reloaded from the database on demand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.ChangeList;
using Desktop.Common.Commands;
using Desktop.Common.Configuration;
using Desktop.Common.Toolbar.Controls;
using Desktop.Rooms.Commands;
using Desktop.Rooms.EquipmentList.Finishes;
using Desktop.Rooms.EquipmentList.Shared;
using Desktop.Rooms.RoomTemplates;
using Desktop.Rooms.Services;
using Domain;
using Domain.Services;
using Domain.Services.ChangeLists;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.PropertyChanged;
using Frontend.WPF.Services;
using Infrastructure.Extensions;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using StaticRules = Desktop.Common.Commands.StaticRules;

namespace Desktop.Rooms.EquipmentList.RoomTemplates {
    public class RoomTemplateEquipmentListViewModel : EquipmentListViewModelBase<TemplateOccurrence, RoomTemplate> {
        private readonly Mediator scope;
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
        private readonly DbItemBuilderFactory dbItemMapperBuilderFactory;

        public RoomTemplateEquipmentListViewModel(Mediator scope, RoomTemplateOccurrences occurrenceProvider, IRoomEquipmentTypeCache equipmentTypes,
          IEquipmentListCategoryGroupProvider groupProvider, IAddOccurrenceDialogService addOccurrenceDialogService,
          IChangeListService changeListService, IEquipmentListMenuItemsProvider menuItemsProvider,
          IDialogService dialogService, IColumnProvider columnProvider, TemplateOccurrenceVmFactory rowFactory,
          IArticleReloader articleReloader, IItemPropertyMapperFactory itemPropertyMapperFactory,
          ICommandFactory commandFactory, StaticRules.HasAtLeastLimitedEquipmentPermission permissionCheck,
          Func<ChangeListViewModel> newChangeListVM, IMessenger messenger, IMessageBoxService messageBoxService, DbItemBuilderFactory dbItemMapperBuilderFactory)
  : base(scope, occurrenceProvider, equipmentTypes, groupProvider, addOccurrenceDialogService, changeListService, menuItemsProvider, dialogService,
      columnProvider, rowFactory, articleReloader, commandFactory, permissionCheck, newChangeListVM, messageBoxService, messenger) {

            this.scope = scope;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            this.dbItemMapperBuilderFactory = dbItemMapperBuilderFactory;

            // Column filtering is switched off for template lists right after the base constructor
            // has run.
            AllowColumnFiltering = false;
    }

    #region props
    /// <summary>
    /// Computed on every read from the current template selection in the scope, not from Room, so
    /// it follows whatever template is selected at the moment of the read.
    /// </summary>
    public string Message {
      get {
        if (EquipmentListType == null)
          return string.Empty;



        var selectedTemplate = scope.For<RoomTemplate>().Selection.Get().FirstOrDefault();
        if (selectedTemplate == null) return string.Empty;
        // Each read may cause a database reload (see GetEquipmentListCount), and ShowMessage
        // computes Message again, so binding both costs two lookups per refresh.
        var count = GetEquipmentListCount(selectedTemplate, EquipmentListType.Id);
        // A count of 3 gives the localized text with 3 filled in; a count of 0 gives an empty
        // string, which makes ShowMessage false.
        return (count > 0) ? string.Format(Language.GetLang("LANG_THIS_ROOM_TEMPLATE_EQUIPMENT_LIST_IS_USED_BY_X_ROOMS"), count) : string.Empty;
      }
    }

    public bool ShowMessage {
      get { return !Message.IsNullOrEmpty(); }
    }
    #endregion props

    /// <summary>
    /// The base load runs first, so the message notifications fire once Room and EquipmentListType
    /// hold the new values.
    /// </summary>
    public override void Load(RoomTemplate roomToLoad, EquipmentListType equipmentListTypeToLoad) {
      base.Load(roomToLoad, equipmentListTypeToLoad);
      Notify(() => Message);
      Notify(() => ShowMessage);
    }

    #region overriden
    protected override IEnumerable<IOccurrenceViewModel<TemplateOccurrence>> CreateOccurrenceListForRoom() {
      var attDefs = ColumnProvider.CurrentColumnAttributeDefinitions.ToList();
      // Only the columns currently shown are requested, and null rows returned by the provider are
      // dropped.
      return OccurrenceProvider.GetAllForRoom(Room, EquipmentListType, attDefs).IgnoreNulls();
    }
    #endregion overriden

    #region private impl
    private int GetEquipmentListCount(RoomTemplate roomTemplate, int equipmentListId) {
      // The cast throws InvalidCastException if the factory returns any mapper other than
      // RoomTemplatePropertyMapper for RoomTemplate.
      var itemMapper = (RoomTemplatePropertyMapper)itemPropertyMapperFactory.Get<RoomTemplate>();

      // Each equipment list id has its own count attribute, selected by indexing the mapper's
      // property collection with the list id.
      var att = itemMapper.EquipmentListsCountProperties[equipmentListId];

      if (!roomTemplate.HasAttribute(att as Infrastructure.ORM.Attribute.AttributeDefinition)) {
        // Only the missing count attribute is reloaded into the same template instance, so later
        // reads find it and skip the reload.
        dbItemMapperBuilderFactory.Get<RoomTemplate>().Reload(roomTemplate, new List<Infrastructure.ORM.IAttributeDefinition>() { att });
      }

      // A null attribute value is treated as 0, which leaves the message empty.
      return ((int?)roomTemplate.GetValue(att)).GetValueOrDefault();
    }
    #endregion private impl
  }
}
