/*
 * Binds database Room items to Revit MEP spaces for syncing through the SyncType base. The
 * database side mirrors RoomToRoomSync: the same attribute definition manager, required ids,
 * search attributes and registry filter keys. The Revit side reads Space elements, uses the space
 * attribute manager and configuration, and creates spaces in NewElement. Initialize must run
 * before CreateSharedParameters or GetSyncFilterResultViewModel, since both use the external space
 * attribute manager it stores.
 */
#region Usings

using Domain;
using Torvoza.Galtenix.Revit.RevitServices;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Space;
using Infrastructure;
using Infrastructure.ORM;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Classes.Registry;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.Classes;
using Infrastructure.Extensions;

#endregion

namespace Torvoza.Galtenix.Revit.ViewModel
{
	/// <exclude />
	class RoomToSpaceSync : SyncType<Room>
        {
        #region Private Fields

        /// <summary>
        /// Loads Room items from the database and is passed on to the result view model.
        /// </summary>
        private readonly DbItemMapperBuilderBase<Room> builder;
        /// <summary>
        /// Maps Room properties to the database attribute string ids used for the required and
        /// default attributes.
        /// </summary>
        private readonly IItemPropertyMapper<Room> propertyMapper;
        /// <summary>
        /// The database side holds rooms, so the room definition manager is used even though the
        /// Revit side holds spaces.
        /// </summary>
        private readonly Integration.Concepts.Syncing.IConfigurationAttributeDefinitionManager galtenixAttributeManager;

        #endregion

        #region Constructors

        public RoomToSpaceSync(DbItemMapperBuilderBase<Domain.Room> builder, IItemPropertyMapper<Domain.Room> propertyMapper)
            {
            this.builder = builder;
            this.propertyMapper = propertyMapper;

            galtenixAttributeManager = new RoomConfigurationAttributeDefinitionManager();

            GaltenixObjectLabel = Language.Language.GetLang("LANG_ROOM");
            // The Revit-side label differs from the database-side one. The registry keys are the
            // room filter keys, so filter settings are shared with RoomToRoomSync.
            RevitObjectLabel = Language.Language.GetLang("LANG_SPACES");
            RegistryFilterValueKey = Registry.Key.GaltenixRoomFilter;
            RegistryFilterFieldKey = Registry.Key.GaltenixRoomFilterField;
            }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates the space attribute manager only on the first call; later calls return early.
        /// </summary>
        public override void Initialize(Classes.IRevitCommandData data)
            {
            if (isInitialized)
                {
                return;
                }

            externalAttributeManager = RevitExternalSpaceAttributeManager.Create(data);

            isInitialized = true;
            }
        #endregion

        #region Public Properties

        /// <summary>
        /// Same room search attributes as RoomToRoomSync, built anew on each read.
        /// </summary>
        public override List<IAttributeDescriptor> SearchAttributes
        {
            get
            {
                return Torvoza.Galtenix.ViewModel.GetRoomFilterTextAttributes.BuildSearcheableAttributes().ToList();
            }
        }

        /// <summary>
        /// Shows space attribute configurations, matching GetAttributeConfiguration, which reads
        /// the current space configuration.
        /// </summary>
        public override ViewModel.AttributeConfiguration.ShowConfigOptions AttributeSelectionOptions
        {
            get
            {
                return ViewModel.AttributeConfiguration.ShowConfigOptions.ShowSpaceAttributeConfigs;
            }
        }

        #endregion

        /// <summary>
        /// Required ids are Id, FullName and RoomFunctionNumber. When allAttributes is true, the
        /// selected configuration's full database attribute list is merged in with AddRangeUnique
        /// before the builder loads items with the filter.
        /// </summary>
        public override IEnumerable<Room> GetdPrisatraObjects(bool allAttributes,
            Integration.Concepts.IAttributeConfigurationExtended selectedAttributeConfiguration,
            DbFilter filter)
            {
            string[] requiredDbAttributeIds =
            {
                propertyMapper.GetProperty(x => x.Id).StringId,
                propertyMapper.GetProperty(x => x.FullName).StringId,
                propertyMapper.GetProperty(x => x.RoomFunctionNumber).StringId
            };

            var attributes = GetDbAttributesWithKey(selectedAttributeConfiguration,
                galtenixAttributeManager, requiredDbAttributeIds);

            if (allAttributes)
                {
                attributes.AddRangeUnique(selectedAttributeConfiguration.AllGaltenixDbAttributes);
                }

            return builder.GetItems(attributes, filter);
            }

        /// <summary>
        /// Gathers Space elements. With onlyPrimaryDesignOption, spaces outside any design option
        /// or in a primary one are kept; ?? returns an empty sequence instead of null.
        /// </summary>
        public override IEnumerable<SpatialElement> GetRevitObjects(RevitObjectFilterType selectionType,
            Classes.IRevitCommandData data, Selection selection, bool onlyPrimaryDesignOption)
            {

            IEnumerable<Autodesk.Revit.DB.Mechanical.Space> rooms = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Mechanical.Space>(selectionType, data, selection);
            IEnumerable<Autodesk.Revit.DB.Mechanical.Space> filteredRooms = onlyPrimaryDesignOption
                ? rooms.Where(r => r.DesignOption == null || r.DesignOption.IsPrimary)
                : rooms;

            IEnumerable<SpatialElement> spatialElements = filteredRooms;

            return spatialElements ?? Enumerable.Empty<SpatialElement>();

            }

        /// <summary>
        /// Casts externalAttributeManager to the space manager type to read its Category, so it
        /// depends on Initialize having stored that manager.
        /// </summary>
        public override void CreateSharedParameters(Integration.Concepts.IAttributeConfigurationExtended config, Document doc)
            {
            config.CreateInstanceSharedParameters(((Classes.AttributeDefinitionSyncing.Space.RevitExternalSpaceAttributeManager)externalAttributeManager).Category,
                doc);
            }

        /// <summary>
        /// Returns a new sync manager per call, with reload passed through.
        /// </summary>
        public override Classes.AttributeDefinitionSyncing.RevitSpatialElementSyncManager<Room> GetSyncManager(
            Integration.Concepts.IAttributeConfigurationExtended attributeConfigurationPersisted, bool reload = false)
            {
            return new Classes.AttributeDefinitionSyncing.RevitSpatialElementSyncManager<Room>(
                                    attributeConfigurationPersisted, reload);

            }

        /// <summary>
        /// Creates a Revit space in the given phase through doc.Create.NewSpace; like any model
        /// change, this needs an open transaction.
        /// </summary>
        public override SpatialElement NewElement(Document doc, Phase phase)
            {
            return doc.Create.NewSpace(phase);
            }

        public override ViewModelBase GetSyncFilterResultViewModel(
            Integration.Concepts.IAttributeConfigurationExtended currentConfig,
            IEnumerable<Classes.RevitSpatialElement> revitSpatialElements, DbFilter filter)
            {
            // Default columns are Id, RoomFunctionNumber, Number and FullName, in that order, as
            // in RoomToRoomSync. The view model arguments match RoomToRoomSync's except for the
            // "RoomToSpace" key.
            List<string> galtenixDefaultAttributeIds = new List<string>
                {
                    propertyMapper.GetProperty(x => x.Id).StringId,
                    propertyMapper.GetProperty(x => x.RoomFunctionNumber).StringId,
                    propertyMapper.GetProperty(x => x.Number).StringId,
                    propertyMapper.GetProperty(x => x.FullName).StringId
                };

            return new RevitSyncFilterResultViewModel<Room, Classes.RevitSpatialElement>(currentConfig, new Classes.AttributeDefinitionSyncing.RevitSpatialElementSyncManager<Domain.Room>(currentConfig),
                revitSpatialElements,
                builder,
                galtenixDefaultAttributeIds,
                new List<string> {
                    "BuiltInParameter.ROOM_NUMBER",
                    "BuiltInParameter.ROOM_NAME"
                },
                externalAttributeManager,
                "RoomToSpace",
                filter,
                Infrastructure.DI.Container.Instance.Get<IInjectionFactory<IColumnBuilder<Domain.Room>>>(),
                Infrastructure.DI.Container.Instance.Get<IInjectionFactory<IColumnBuilder>>());
            }

        /// <summary>
        /// Reads the current space attribute configuration from the plugin for the given command
        /// data.
        /// </summary>
        public override Integration.Concepts.IAttributeConfigurationExtended GetAttributeConfiguration(Classes.IRevitCommandData data)
            {
            return GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data);
            }
    }
}
