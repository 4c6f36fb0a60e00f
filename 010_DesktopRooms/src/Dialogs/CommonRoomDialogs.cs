/*
 * Opens the room-related modal dialogs and turns what the user picks into return values or
 * callback calls. It covers room search with an equipment list type, single room selection, DynGui
 * attribute picking, room group filter editing and report column editing. Services are injected
 * once in the constructor and handed on to each dialog's view model or helper. The main window is
 * fetched anew each time a dialog opens. The two equipment-list searches do not open when the
 * cache holds no EquipmentListType, and the pickers return an empty sequence on cancel while the
 * filter editor returns null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.CommonDialogs;
using Desktop.Common.Dialogs.GroupElementPicker;
using Desktop.Rooms.ReportBuilder.AttributePicker;
using Desktop.Rooms.ReportBuilder.ListColumnEditor;
using Desktop.Rooms.RoomSearchDialog;
using Domain;
using Domain.DynGui;
using Domain.Services.EquipmentLists;
using Frontend.Controls.WPF.AttributePicker;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Infrastructure.Preferences;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Infrastructure.Data;
using Infrastructure.DynGUI;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.AvailabilityRules;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using IItemCache = Domain.Services.IItemCache;
using IViewFilter = Domain.IViewFilter;

namespace Desktop.Rooms.Dialogs
{
    public class CommonRoomDialogs : ICommonRoomDialogs
    {
        /// <summary>
        /// A delegate that is invoked each time a dialog opens, so every dialog gets as its owner
        /// whatever window the delegate returns at that moment.
        /// </summary>
        private readonly GetMainWindow getMainWindow;
        private readonly ISqlExecuter executer;
        private readonly IProject project;
        private readonly IUserPreferenceService userPreferenceService;
        private readonly IItemCache cache;
        private readonly DbItemBuilder<Room> roomBuilder;
        private readonly DbItemBuilder<RoomLevel> roomLevelBuilder;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;
        private readonly IEquipmentListService equipmentListService;
        private readonly IWindowCacheProvider windowCacheProvider;
        private readonly IInjectionFactory<IColumnBuilder<Room>> columnBuilderFactory;
        private readonly IMessageBoxService messageBoxService;
        private readonly IRoomPropertyMapperSettings roomPropertyMapperSettings;
        private readonly IDialogHelper dialogHelper;
        private readonly IInjectionFactory<IListExporter> listExporterFactory;

        public CommonRoomDialogs(GetMainWindow getMainWindow,
            ISqlExecuter executer,
            IProject project,
            IUserPreferenceService userPreferenceService,
            IItemCache cache,
            DbItemBuilder<Room> roomBuilder,
            DbItemBuilder<RoomLevel> roomLevelBuilder,
            IItemPropertyMapperFactory propertyMapperFactory,
            IEquipmentListService equipmentListService,
            IWindowCacheProvider windowCacheProvider,
            IInjectionFactory<IColumnBuilder<Room>> columnBuilderFactory,
            IMessageBoxService messageBoxService,
            IRoomPropertyMapperSettings roomPropertyMapperSettings, 
            IDialogHelper dialogHelper,
            IInjectionFactory<IListExporter> listExporterFactory)
        {
            this.getMainWindow = getMainWindow;
            this.executer = executer;
            this.project = project;
            this.userPreferenceService = userPreferenceService;
            this.cache = cache;
            this.roomBuilder = roomBuilder;
            this.roomLevelBuilder = roomLevelBuilder;
            this.propertyMapperFactory = propertyMapperFactory;
            this.equipmentListService = equipmentListService;
            this.windowCacheProvider = windowCacheProvider;
            this.columnBuilderFactory = columnBuilderFactory;
            this.messageBoxService = messageBoxService;
            this.roomPropertyMapperSettings = roomPropertyMapperSettings;
            this.dialogHelper = dialogHelper;
            this.listExporterFactory = listExporterFactory;
        }

        public void RoomSingleWithEquipmentListType(Action<Room, EquipmentListType> callback, IEnumerable<Responsibility> responsibilities, SelectRoomDialogOptions options)
        {
            // With an empty EquipmentListType cache the user gets an informational message, and
            // the method returns without opening the dialog or invoking callback.
            if (cache.Items<EquipmentListType>().Count == 0)
            {
                messageBoxService.Inform(Language.GetLang("LANG_EQUIPMENT_LIST_MISSING"), Language.GetLang("LANG_EQUIPMENT_LIST_MISSING_CAPTION"));
                return;
            }
            // The view model receives the callback and the services. This single-room variant gets
            // one exporter created here, while the multiple-room variant below is given the
            // exporter factory itself.
            var roomDialog = new SearchSingleRoomDialogViewModel(new SearchRoomDialogView(getMainWindow()), callback, executer, project, responsibilities, userPreferenceService, cache, roomBuilder, roomLevelBuilder,
                options, columnBuilderFactory, propertyMapperFactory, equipmentListService, listExporterFactory.Create());

            DialogHelper.ShowModal(roomDialog.View, getMainWindow(), true);
        }

        public void RoomMultipleWithEquipmentListType(Action<IList<Room>, EquipmentListType> callback, IEnumerable<Responsibility> responsibilities, SelectRoomDialogOptions options)
        {
            if (cache.Items<EquipmentListType>().Count == 0)
            {
                messageBoxService.Inform(Language.GetLang("LANG_EQUIPMENT_LIST_MISSING"), Language.GetLang("LANG_EQUIPMENT_LIST_MISSING_CAPTION"));
                return;
            }
            var roomDialog = new SearchMultipleRoomDialogViewModel(new SearchRoomDialogView(getMainWindow()), callback, executer, project, responsibilities, userPreferenceService, roomBuilder,
                roomLevelBuilder, cache, options, columnBuilderFactory, 
                propertyMapperFactory, equipmentListService, listExporterFactory);

            DialogHelper.ShowModal(roomDialog.View, getMainWindow(), true);
        }

        public Room SelectSingleRoom(SelectRoomDialogOptions options)
        {
            // This stays null unless RoomSingle invokes the callback before it returns. The lambda
            // writes into this local, so the value returned is whatever the last callback call
            // stored.
            Room returnValue = null;
            
            SelectRoomDialog.RoomSingle( getMainWindow(), selectedRoom => returnValue = selectedRoom, userPreferenceService, executer, project, columnBuilderFactory, propertyMapperFactory, listExporterFactory.Create(), dialogHelper);
            return returnValue;
        }

        public Room SelectSingle(Window owner, IEnumerable<Room> limitTo = null, DbFilter optionalRoomFilter = null)
        {
            Room selectedRoom = null;
            
            SelectRoomDialog.RoomSingle(owner,
                room =>  selectedRoom = room,
                userPreferenceService,
                executer, project, columnBuilderFactory, propertyMapperFactory, listExporterFactory.Create(), dialogHelper, limitTo, optionalRoomFilter);
            
            return selectedRoom;
        }
        
        public IEnumerable<IFieldKey> SelectRdsFields(Window owner, string title)
        {
            var view = new AttributePickerView();
            // The view builds its own view model, reached here through DataContext; the cast
            // throws if DataContext holds another type.
            var viewModel = (AttributePickerViewModel)view.DataContext;

            viewModel.Populate(GetRdsAttributeDataProvider());

            // title is resolved through Language.GetLang, so callers pass a language key, unlike
            // EditRoomGroupTypeRdsViewFilter, which shows its title as given.
            var result = new DialogHelper().ShowModal(view, viewModel, Language.GetLang(title), view.DefaultWidth, view.DefaultHeight);

            // Teardown runs after the dialog closes on either outcome, before the used attributes
            // are read from the view model.
            viewModel.Teardown();

            // On OK, each used attribute is cast to IIncludedDescriptorAttribute and only DynGui
            // attributes are kept and mapped to their field definitions. OfType drops definitions
            // that are not IFieldKey, and ToList evaluates the query now. Cancel yields an empty
            // sequence.
            return result
                ? viewModel.GetUsedAttributes().Cast<IIncludedDescriptorAttribute>().Select(ua => ua.AttributeDescriptor)
                    .Where(yuk => yuk.Attribute.IsDynGui()).Select(yuk => yuk.Attribute.GetDynGuiFieldDefinition()).OfType<IFieldKey>().ToList()
                : Enumerable.Empty<IFieldKey>();
        }

        public IViewFilter EditRoomGroupTypeRdsViewFilter(string title, IViewFilter viewFilter)
        {
            var dataProvider = new GroupElementDataProvider(windowCacheProvider.RdsWindowCache, viewFilter);
            var view = new GroupElementPickerView();
            var viewModel = (GroupElementPickerViewModel)view.DataContext;

            viewModel.Populate(dataProvider);

            // On cancel the method returns null, so callers must tell null apart from a filter
            // with no elements.
            if (new DialogHelper().ShowModal(view, viewModel, title, view.DefaultWidth, view.DefaultHeight))
            {
                // The result is built on the filter returned by CreateCopy; this method calls
                // ReplaceFilterElements only on that filter, not on viewFilter.
                var filterCopy = viewFilter.CreateCopy();

                var groupElementKeys = viewModel.GetSelectedGroupElementKeys();
                var elements = new List<IViewFilterElement>();
                // One RoomGroupRdsViewFilterElement is built per selected key, each tagged with
                // the source filter's name. For example, keys (flag 1, group 2, element 3) and (1,
                // 2, 4) give two elements that differ only in GroupElementNumber. No selection
                // gives an empty list, which is still passed on.
                groupElementKeys.ForEach(e =>
                    elements.Add(new RoomGroupRdsViewFilterElement
                                 {
                                     FilterName = viewFilter.Name,
                                     FlagNumber = e.FlagNo,
                                     GroupNumber = e.GroupNo,
                                     GroupElementNumber = e.GroupElementNo
                                 }));
                filterCopy.ReplaceFilterElements(elements);

                return filterCopy;
            }

            return null;
        }

        public IEnumerable<IReportField> SelectRoomListColumns(IEnumerable<IReportField> defaultSelection)
        {
            var propertyAttributeDefinitionProvider = new RoomReportFieldProvider(propertyMapperFactory, roomPropertyMapperSettings);

            // When IsNullOrEmpty holds, the editor starts from the default room list columns;
            // otherwise the given selection is copied into a list.
            var availableColumns = defaultSelection.IsNullOrEmpty()
                ? new DefaultFieldProvider(propertyMapperFactory).GetDefaultRoomListColumns(propertyAttributeDefinitionProvider)
                : defaultSelection.ToList(); 

            var view = new ListColumnEditorView();
            var viewModel = new ListColumnEditorViewModel<Room>(propertyAttributeDefinitionProvider, new RoomAttributeAvailabilityRuleProvider(propertyAttributeDefinitionProvider), availableColumns);
            var result = new DialogHelper().ShowModal(view, viewModel, Language.GetLang("LANG_SELECT_COLUMNS_FOR_REPORT"), 900, 600);

            // Cancel yields an empty sequence, not null and not the default selection.
            return result ? viewModel.GetSelectedColumns().ToList() : Enumerable.Empty<IReportField>();
        }

        /// <summary>
        /// Builds the picker's data source from the Room property mapper. The whole hierarchy is
        /// allowed, nothing is read-only, and the column limit comes from user preferences.
        /// </summary>
        private IAttributeDataProvider GetRdsAttributeDataProvider()
        {
            var itemPropertyMapper = propertyMapperFactory.Get<Room>();
            var provider = new AttributeDescriptorDataProvider(AvailableAttributeHierarchyBuilder.Create(itemPropertyMapper, new AllAllowedHierarchyAvailabilityRulesProvider()),
                new NeverReadOnlyRuleProvider(),
                new AttributeFactory(ItemPropertyMapperAttributeDescriptorBuilder.Create(itemPropertyMapper)),
                new AttributePickerConfiguration(userPreferenceService.GetMaxListColumns()));

            // Only DynGui attributes are offered; SelectRdsFields applies the same test again when
            // it reads the result.
            provider.RegisterIsAvailableAttributeFilter(descriptor => descriptor.Attribute.IsDynGui());

            return provider;
        }
    }
}
