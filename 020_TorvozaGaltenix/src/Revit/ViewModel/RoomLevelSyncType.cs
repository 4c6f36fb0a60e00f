/*
 * Binds database RoomLevel items to Revit Area elements for syncing through the SyncType base. The
 * constructor stores the item builder and property mapper, creates the attribute definition
 * manager and sets the labels and registry filter keys. Initialize creates the external area
 * attribute manager once and stores it in the inherited externalAttributeManager field, which
 * CreateSharedParameters and GetSyncFilterResultViewModel then read. GetRevitObjects gathers
 * areas, GetdPrisatraObjects loads the database items, and the result view model brings both
 * together under the "RoomLevelToArea" key.
 */
#region Usings

using Torvoza.Galtenix.Revit.RevitServices;
using System.Collections.Generic;
using System.Reflection;
using Autodesk.Revit.DB;
using Infrastructure;
using Infrastructure.ORM;
using System.Linq;
using Autodesk.Revit.UI.Selection;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Classes.Registry;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.Classes;
using Infrastructure.Extensions;

#endregion

namespace Torvoza.Galtenix.Revit.ViewModel
{
	/// <exclude />
	class RoomLevelSyncType : SyncType<Domain.RoomLevel>
    {
        #region Private Fields

        /// <summary>
        /// Loads RoomLevel items for an attribute list and a filter in GetdPrisatraObjects, and is
        /// handed on to the result view model.
        /// </summary>
        private readonly DbItemMapperBuilderBase<Domain.RoomLevel> builder;
        /// <summary>
        /// Resolves RoomLevel properties such as Id, Name and FullNumber to their database
        /// attribute string ids, and feeds both search-attribute builders.
        /// </summary>
        private readonly IItemPropertyMapper<Domain.RoomLevel> propertyMapper;

        /// <summary>
        /// Created in the constructor and passed to GetDbAttributesWithKey together with the
        /// required attribute ids.
        /// </summary>
        private readonly Integration.Concepts.Syncing.IConfigurationAttributeDefinitionManager
            galtenixAttributeManager;

        #endregion

        #region Constructors

        public RoomLevelSyncType(DbItemMapperBuilderBase<Domain.RoomLevel> builder,
            IItemPropertyMapper<Domain.RoomLevel> propertyMapper)
        {
            this.builder = builder;
            this.propertyMapper = propertyMapper;

            galtenixAttributeManager = new RoomLevelConfigurationAttributeDefinitionManager();

			GaltenixObjectLabel = Language.Language.GetLang("LANG_FUNCTIONS");
            RevitObjectLabel = Language.Language.GetLang("LANG_SQMS");
            RegistryFilterValueKey = Registry.Key.GaltenixRoomLevelFilter;
            RegistryFilterFieldKey = Registry.Key.GaltenixRoomLevelFilterField;
        }

        #region Public Properties

        /// <summary>
        /// Selects area attribute configurations, matching GetAttributeConfiguration, which reads
        /// the current area configuration from the plugin.
        /// </summary>
        public override ViewModel.AttributeConfiguration.ShowConfigOptions AttributeSelectionOptions
        {
            get
            {
                return Revit.ViewModel.AttributeConfiguration.ShowConfigOptions.ShowAreaAttributeConfigs;
            }
        }

        /// <summary>
        /// Builds new descriptor and column builders on each read, so every access returns a fresh
        /// list with one descriptor per basic search attribute definition.
        /// </summary>
        public override List<IAttributeDescriptor> SearchAttributes
        {
            get
            {
                var descriptorBuilder = new ItemPropertyMapperAttributeDescriptorBuilder(propertyMapper);
                var searchColumnBuilder = new ItemPropertyMapperSearchColumnBuilder(propertyMapper);

                return
                    searchColumnBuilder.GetBasicSearchAttributeDefinition()
                        .Select(p => descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(p))
                        .ToList();
            }
        }

		#endregion

		#endregion

		#region Interface Implementation

        /// <summary>
        /// Collects Area elements for the selection type. With onlyPrimaryDesignOption set, an area
        /// is kept when it has no design option or its design option is primary; otherwise every
        /// area passes. The sequence is returned as SpatialElement through interface covariance,
        /// and ?? turns a null into an empty sequence.
        /// </summary>
        public override IEnumerable<SpatialElement> GetRevitObjects(RevitObjectFilterType selectionType,
			Classes.IRevitCommandData data, Selection selection, bool onlyPrimaryDesignOption)
			{
            IEnumerable<Area> rooms = RevitUtils.GetRevitElements<Area>(selectionType, data, selection);
            IEnumerable<Area> filteredRooms = onlyPrimaryDesignOption
                ? rooms.Where(r => r.DesignOption == null || r.DesignOption.IsPrimary)
                : rooms;

            IEnumerable<SpatialElement> spatialElements = filteredRooms;

            return spatialElements ?? Enumerable.Empty<SpatialElement>();
		}

		public override IEnumerable<Domain.RoomLevel> GetdPrisatraObjects(bool allAttributes,
            Integration.Concepts.IAttributeConfigurationExtended selectedAttributeConfiguration,
			Infrastructure.ORM.DbFilter filter)
			{

            // Id, Name and FullNumber are passed as required ids whatever the selected
            // configuration holds. When allAttributes is true, the configuration's full set of
            // database attributes is added through AddRangeUnique before loading.
            string[] requiredDbAttributeIds =
            {
                propertyMapper.GetProperty(x => x.Id).StringId,
                propertyMapper.GetProperty(x => x.Name).StringId,
                propertyMapper.GetProperty(x => x.FullNumber).StringId
            };

            var attributes = GetDbAttributesWithKey(selectedAttributeConfiguration,
                galtenixAttributeManager, requiredDbAttributeIds);

            if(allAttributes)
				{
			    attributes.AddRangeUnique(selectedAttributeConfiguration.AllGaltenixDbAttributes);
				}

			return builder.GetItems(attributes, filter);
			}

		public override Integration.Concepts.IAttributeConfigurationExtended GetAttributeConfiguration(Classes.IRevitCommandData data)
			{
			return GaltenixRevitPlugin.Plugin.GetCurrentAreaAttributeConfiguration(data);
			}

		/// <summary>
		/// The body runs only once per instance: later calls return early and keep the manager
		/// created the first time, so a different data argument has no effect.
		/// </summary>
		public override void Initialize(Classes.IRevitCommandData data)
			{
			if(isInitialized)
				{
				return;
				}

			externalAttributeManager = Classes.AttributeDefinitionSyncing.Area.RevitExternalAreaAttributeManager.Create(data);

			isInitialized = true;
			}

		/// <summary>
		/// Needs Initialize to have run, since it reads Category from externalAttributeManager cast
		/// to the area manager type; a manager of another type makes the cast throw
		/// InvalidCastException.
		/// </summary>
		public override void CreateSharedParameters(Integration.Concepts.IAttributeConfigurationExtended config, Document doc)
			{
			config.CreateInstanceSharedParameters(((Classes.AttributeDefinitionSyncing.Area.RevitExternalAreaAttributeManager)externalAttributeManager).Category,
				doc);
			}

		/// <summary>
		/// Returns a new sync manager on every call; reload is passed through unchanged.
		/// </summary>
		public override Classes.AttributeDefinitionSyncing.RevitSpatialElementSyncManager<Domain.RoomLevel>
			GetSyncManager(Integration.Concepts.IAttributeConfigurationExtended attributeConfigurationPersisted,
				bool reload = false)
			{
			return new Classes.AttributeDefinitionSyncing.RevitSpatialElementSyncManager<Domain.RoomLevel>(attributeConfigurationPersisted,
				reload);
			}

        /// <summary>
        /// Throws on every call, so callers must not request new elements from this sync type.
        /// </summary>
        public override SpatialElement NewElement(Document doc, Phase phase)
            {
            throw new System.InvalidOperationException("Can not crate new area objects");
            }

        public override ViewModelBase GetSyncFilterResultViewModel(
            Integration.Concepts.IAttributeConfigurationExtended currentConfig,
            IEnumerable<Classes.RevitSpatialElement> revitSpatialElements,
			DbFilter filter)
            {
            // The same three key attributes as GetdPrisatraObjects, listed in a different order. The
            // order likely sets the default column order.
            List<string> galtenixDefaultAttributeIds = new List<string>
            {
                                propertyMapper.GetProperty(x => x.Id).StringId,
                propertyMapper.GetProperty(x => x.FullNumber).StringId,
                propertyMapper.GetProperty(x => x.Name).StringId
            };

            // Builds its own sync manager without a reload argument rather than calling
            // GetSyncManager, and resolves both column builder factories from the DI container.
            // The trailing true is an argument that RoomToRoomSync and RoomToSpaceSync leave out.
            return new RevitSyncFilterResultViewModel<Domain.RoomLevel, Classes.RevitSpatialElement>(currentConfig, new Classes.AttributeDefinitionSyncing.RevitSpatialElementSyncManager<Domain.RoomLevel>(currentConfig),
                revitSpatialElements,
                builder,
                galtenixDefaultAttributeIds,
                new List<string> {
                    "BuiltInParameter.ROOM_NUMBER",
                    "BuiltInParameter.ROOM_NAME"
                },
                externalAttributeManager,
                "RoomLevelToArea",
                filter,
                Infrastructure.DI.Container.Instance.Get<IInjectionFactory<IColumnBuilder<Domain.RoomLevel>>>(),
                Infrastructure.DI.Container.Instance.Get<IInjectionFactory<IColumnBuilder>>(),
				true);
            }

        #endregion
    }
}
