/*
 * Ninject module wiring the room module's services, dialogs and view model helpers. Most bindings
 * are plain interface-to-class mappings created per request; some are narrowed to the consuming
 * view model or carry a rooms perspective condition, and a few are shared as singletons or per
 * perspective. The private factory methods at the end resolve concrete providers from the kernel
 * at activation time, which lets one interface get different implementations depending on the
 * target or on the equipment list type.
 */
using Desktop.Common.CommonDialogs;
using Desktop.Common.Commands;
using Desktop.Common.Dialogs;
using Desktop.Common.FilterConditions;
using Desktop.Common.Filter;
using Desktop.Common.Navigation;
using Desktop.Common.Perspective;
using Desktop.Common.Uri;
using Desktop.Rooms.Area.RoomLevels;
using Desktop.Rooms.Commands;
using Desktop.Rooms.EquipmentList;
using Desktop.Rooms.EquipmentList.Shared;
using Desktop.Rooms.RoomTemplates;
using Desktop.Rooms.Dialogs;
using Desktop.Rooms.Dialogs.CopyRooms;
using Desktop.Rooms.RoomDialog;
using Desktop.Rooms.RoomList;
using Desktop.Rooms.Navigation;
using Desktop.Rooms.ViewFilter;
using Domain;
using Domain.Services.FilterConditions.Providers;
using Frontend.Controls.WPF.GridListView.ColumnFilters;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Ninject;
using Ninject.Modules;
using Frontend.Infrastructure;
using Desktop.Rooms.Area.RoomGroups;
using Desktop.Rooms.RoomTemplateList;
using Desktop.Rooms.Occurrences;
using Desktop.Rooms.Uri;
using Desktop.Rooms.EquipmentList.Rooms;
using Desktop.Rooms.EquipmentList.RoomTemplates;
using Desktop.Rooms.EquipmentList.Finishes;
using Desktop.Rooms.Reports;
using Desktop.Rooms.Services;
using Desktop.Rooms.Dialogs.MergeRooms;
using Desktop.Rooms.TemplateUsageList;
using IRoomRdsViewFilterManager = Domain.IRoomRdsViewFilterManager;

namespace Desktop.Rooms.Configuration
{
    public class RoomNinjectModule : NinjectModule
    {
        public override void Load()
        {
            // Occurrence and template occurrence get separate implementations of the same generic
            // interface, selected by the type argument.
            Bind<IRoomOccurrences<Occurrence>>().To<RoomDialog.RoomOccurrences>();
            Bind<IRoomOccurrences<TemplateOccurrence>>().To<RoomTemplateOccurrences>();
            // ExactlyInto matches only that concrete target type, so a subclass of
            // RoomEquipmentListViewModel would not receive this provider through this binding.
            Bind<IEquipmentListMenuItemsProvider>().ToMethod(GetRoomEquipmentListMenuItemsProvider).WhenInjectedExactlyInto<RoomEquipmentListViewModel>();
            Bind<IEquipmentListMenuItemsProvider>().ToMethod(GetRoomTemplateEquipmentListMenuItemsProvider).WhenInjectedExactlyInto<RoomTemplateEquipmentListViewModel>();

            // The finishes list reuses the room provider rather than a finishes-specific one.
            Bind<IEquipmentListMenuItemsProvider>().ToMethod(GetRoomEquipmentListMenuItemsProvider).WhenInjectedExactlyInto<RoomFinishesListViewModel>();

            // ToConstant creates one instance when the module loads and hands that same object to
            // every consumer, unlike the singleton below, which is created on first request.
            Bind<IShowDeletedRoomsStatus>().ToConstant(new ShowDeletedRoomsStatus());
            Bind<ISelectedDepthFilterStatus>().To<SelectedDepthFilterStatus>().InSingletonScope();

            // WhenInjectedInto, unlike ExactlyInto above, also matches types derived from the
            // target; the factory picks a finishes or equipment column provider on each
            // activation.
            Bind<IColumnProvider>().ToMethod(CreateRoomColumnProvider).WhenInjectedInto<RoomEquipmentListViewModel>();
            Bind<IColumnProvider>().ToMethod(CreateRoomTemplateColumnProvider).WhenInjectedInto<RoomTemplateEquipmentListViewModel>();

            // Bound under the rooms perspective condition, as are the filter group and hideable
            // tab providers below.
            Bind<INavigationPaneViewModelProvider>().To<RoomNavigationPaneViewModelProvider>().WhenInPerspective(ModuleType.Rooms);
            Bind<INavigationFilterProvider>().To<RoomsNavigationFilterProvider>().WhenInPerspective(ModuleType.Rooms);

            Bind<IRoomListFilterConditionManager>().To<RoomListFilterConditionManager>();
            Bind<ICopyRoomsDialog>().To<CopyRoomsDialog>();
            
            Bind<IPerspectiveFilterGroupProvider>().To<RoomFilterGroupProvider>().WhenInPerspective(ModuleType.Rooms);

            Bind<IHideableNavigationTabProvider>().To<RoomHideableNavigationTabProvider>().WhenInPerspective(ModuleType.Rooms);
            
            // Each area list receives an empty column filter manager for its own item type.
            Bind<IColumnFilterManager>().To<EmptyColumnFilterManager<RoomLevel>>().WhenInjectedExactlyInto<RoomLevelAreaListViewModel>();
            Bind<IColumnFilterManager>().To<EmptyColumnFilterManager<RoomGroup>>().WhenInjectedExactlyInto<RoomGroupAreaListViewModel>();

            Bind<IShowSubArticlesStatus>().To<ShowSubArticlesStatus>().InSingletonPerPerspectiveScope().AllowOutsidePerspective();

            // The legacy factory's result is cast on each resolution; if it returned a mapper of
            // another type, resolving this binding would throw InvalidCastException.
            Bind<ItemPropertyMapper<RoomTemplate>>().ToMethod(context => (ItemPropertyMapper<RoomTemplate>)LegacyItemPropertyMapperFactory.Instance.Get<RoomTemplate>());

            Bind<ICommonRoomDialogs>().To<CommonRoomDialogs>();

            Bind<ICommonRoomTemplateDialogs>().To<CommonRoomTemplateDialogs>();
            
            Bind<IRoomDialogUriHelper>().To<RoomDialogUriHelper>();
            Bind<IRoomOccurrenceUriHandler>().To<RoomOccurrenceUriHandler>();
            Bind<IRoomTemplateUriHandler>().To<RoomTemplateUriHandler>();
            Bind<IRoomUriHandler>().To<RoomUriHandler>();

            // One RoomRdsViewFilterManager for the whole kernel, so all consumers see the same
            // instance.
            Bind<IRoomRdsViewFilterManager>().To<RoomRdsViewFilterManager>().InSingletonScope();

            Bind<IRoomReportMenuItemProvider>().To<RoomReportMenuItemProvider>();
            Bind<IRoomTemplateReportMenuItemProvider>().To<RoomTemplateReportMenuItemProvider>();
            Bind<IRdsViewFilterMenuItemProvider>().To<RdsViewFilterMenuItemProvider>();
            Bind<IRoomLevelDragAndDropManager>().To<RoomLevelDragAndDropManager>();

            // Services the room views, dialogs and commands ask for that nothing bound. The
            // equipment list cache is one for all: a template switch clears it for every list.
            Bind<IRoomEquipmentTypeCache>().To<RoomEquipmentTypeCache>().InSingletonScope();
            Bind<IAddOccurrenceDialogService>().To<AddOccurrenceDialogService>();
            Bind<IAddOccurrenceDialogParameterFactory>().To<AddOccurrenceDialogParameterFactory>();
            Bind<IEquipmentListCategoryGroupProvider>().To<EquipmentListCategoryGroupProvider>();
            Bind<IMergeRoomsDialog>().To<MergeRoomsDialog>();
            Bind<IMoveOrCopyRoomsToRoomLevel>().To<MoveOrCopyRoomsToRoomLevel>();
            Bind<ICopyOrMoveRoomLevelDialogService>().To<CopyOrMoveRoomLevelDialogService>();
            Bind<IOccurrencesInRoomListFilterCondtionManager>().To<OccurrencesInRoomListFilterCondtionManager>();
            Bind<ITemplateUsageFilterBuilder>().To<TemplateUsageFilterBuilder>();
            // The template pane sets the kind its selected list shows, the create command reads it:
            // one per perspective.
            Bind<IRoomTemplateTypeSelector>().To<RoomTemplateTypeSelector>().InSingletonPerPerspectiveScope();
        }

        /// <summary>
        /// Resolves EquipmentListType from the kernel each time a column provider is needed and
        /// compares its Type with "Finish" using case-sensitive ordinal equality: "Finish" yields
        /// the finishes template column provider, while "finish" or any other value falls through
        /// to the equipment list one.
        /// </summary>
        private static IColumnProvider CreateRoomTemplateColumnProvider(Ninject.Activation.IContext context)
        {
            var equipmentType = context.Kernel.Get<EquipmentListType>();

            if (equipmentType.Type == "Finish")
                return context.Kernel.Get<FinishesRoomTemplateOccurrenceColumnProvider>();

            return context.Kernel.Get<EquipmentListRoomTemplateOccurrenceColumnProvider>();
        }

        /// <summary>
        /// Same choice as the template variant, but between the room occurrence column providers,
        /// so both lists follow the same equipment list type.
        /// </summary>
        private static IColumnProvider CreateRoomColumnProvider(Ninject.Activation.IContext context)
        {
            var equipmentType = context.Kernel.Get<EquipmentListType>();

            if (equipmentType.Type == "Finish")
                return context.Kernel.Get<FinishesRoomOccurrenceColumnProvider>();

            return context.Kernel.Get<EquipmentListRoomOccurrenceColumnProvider>();
        }

        /// <summary>
        /// Resolving the concrete class through the kernel lets it receive its own constructor
        /// dependencies; the room and finishes list bindings above share this method.
        /// </summary>
        private static IEquipmentListMenuItemsProvider GetRoomEquipmentListMenuItemsProvider(Ninject.Activation.IContext context)
        {
            return context.Kernel.Get<RoomEquipmentListMenuItemsProvider>();
        }
        /// <summary>
        /// Used only by the room template equipment list binding.
        /// </summary>
        private static IEquipmentListMenuItemsProvider GetRoomTemplateEquipmentListMenuItemsProvider(Ninject.Activation.IContext context)
        {
            return context.Kernel.Get<RoomTemplateEquipmentListMenuItemsProvider>();
        }
    }
}
