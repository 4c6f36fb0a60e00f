/*
 * Binds database Room items to Revit Architecture rooms for syncing through the SyncType base. The
 * constructor stores the item builder and property mapper, creates the room attribute definition
 * manager and sets the labels and registry filter keys. Initialize creates the external room
 * attribute manager once, and CreateSharedParameters and GetSyncFilterResultViewModel depend on
 * it. GetRevitObjects gathers Revit rooms, GetdPrisatraObjects loads database rooms, and
 * NewElement creates a new Revit room in a given phase.
 */
using Domain;
using Torvoza.Galtenix.Revit.Classes;
using Infrastructure.ORM;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Torvoza.Galtenix.Revit.RevitServices;
using System.Reflection;
using Torvoza.Galtenix.ORM;
using Infrastructure;
using Frontend.WPF;
using Torvoza.Galtenix.Classes.Registry;
using System.Windows;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Extensions;

namespace Torvoza.Galtenix.Revit.ViewModel
{
	/// <exclude />
	class RoomToRoomSync : SyncType<Room>
		{
		#region Private Fields

		/// <summary>
		/// Loads Room items in GetdPrisatraObjects and is handed to the result view model.
		/// </summary>
		private readonly DbItemMapperBuilderBase<Domain.Room> builder;
		/// <summary>
		/// Gives the database attribute string ids for Room properties such as Id, FullName,
		/// RoomFunctionNumber and Number.
		/// </summary>
		private readonly IItemPropertyMapper<Domain.Room> propertyMapper;

		private readonly Integration.Concepts.Syncing.IConfigurationAttributeDefinitionManager
			galtenixAttributeManager;

		#endregion

		#region Contructor

		public RoomToRoomSync(DbItemMapperBuilderBase<Domain.Room> builder,
			IItemPropertyMapper<Domain.Room> propertyMapper)
			{
			this.builder = builder;
			this.propertyMapper = propertyMapper;

			galtenixAttributeManager = new RoomConfigurationAttributeDefinitionManager();

			GaltenixObjectLabel = Language.Language.GetLang("LANG_ROOM");
			RevitObjectLabel = Language.Language.GetLang("LANG_ROOM");
			// These are the same GaltenixRoomFilter registry keys that RoomToSpaceSync uses, so
			// both sync types share the saved filter value and field.
			RegistryFilterValueKey = Registry.Key.GaltenixRoomFilter;
			RegistryFilterFieldKey = Registry.Key.GaltenixRoomFilterField;
			}

		#endregion

		#region Implementation of BaseViewModel<Domain.Room>

		/// <summary>
		/// Guarded by isInitialized, so the room attribute manager is created once per instance;
		/// later calls return at once, even with different data.
		/// </summary>
		public override void Initialize(Classes.IRevitCommandData data)
			{
			if(isInitialized)
				{
				return;
				}

			externalAttributeManager = Classes.AttributeDefinitionSyncing.Room.RevitExternalRoomAttributeManager.Create(data);

			isInitialized = true;
			}

		#endregion

        #region Public Properties

        /// <summary>
        /// Search attributes come from the shared room filter builder rather than from
        /// propertyMapper, and a new list is built on each read.
        /// </summary>
        public override List<IAttributeDescriptor> SearchAttributes
        {
            get
            {
                return Torvoza.Galtenix.ViewModel.GetRoomFilterTextAttributes.BuildSearcheableAttributes().ToList();
            }
        }

        public override ViewModel.AttributeConfiguration.ShowConfigOptions AttributeSelectionOptions
        {
            get
            {
                return ViewModel.AttributeConfiguration.ShowConfigOptions.ShowRoomAttributeConfigs;
            }
        }


        #endregion

        #region Methods

        /// <summary>
        /// Id, FullName and RoomFunctionNumber go to GetDbAttributesWithKey as required ids. With
        /// allAttributes set, the configuration's complete database attribute set is added through
        /// AddRangeUnique before builder.GetItems runs with the filter.
        /// </summary>
        public override IEnumerable<Domain.Room> GetdPrisatraObjects(bool allAttributes,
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
		/// Collects Revit Architecture rooms. When onlyPrimaryDesignOption is set, rooms without a
		/// design option or in a primary one remain; ?? yields an empty sequence in place of null.
		/// </summary>
		public override IEnumerable<SpatialElement> GetRevitObjects(RevitObjectFilterType selectionType,
			Classes.IRevitCommandData data, Selection selection, bool onlyPrimaryDesignOption)
			{
                IEnumerable<Autodesk.Revit.DB.Architecture.Room> rooms = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Architecture.Room>(selectionType, data, selection);
                IEnumerable<Autodesk.Revit.DB.Architecture.Room> filteredRooms = onlyPrimaryDesignOption
                    ? rooms.Where(r => r.DesignOption == null || r.DesignOption.IsPrimary)
                    : rooms;

                IEnumerable<SpatialElement> spatialElements = filteredRooms;

                return spatialElements ?? Enumerable.Empty<SpatialElement>();

        }

        /// <summary>
        /// Reads Category from externalAttributeManager cast to the room manager type, so
        /// Initialize must have run first.
        /// </summary>
        public override void CreateSharedParameters(Integration.Concepts.IAttributeConfigurationExtended config, Document doc)
			{
            config.CreateInstanceSharedParameters(((Classes.AttributeDefinitionSyncing.Room.RevitExternalRoomAttributeManager)externalAttributeManager).Category,
                doc);
            }

		public override Classes.AttributeDefinitionSyncing.RevitSpatialElementSyncManager<Domain.Room>
			GetSyncManager(Integration.Concepts.IAttributeConfigurationExtended config, bool reload = false)
			{
			return new Classes.AttributeDefinitionSyncing.RevitSpatialElementSyncManager<Domain.Room>(config, reload);
			}

		/// <summary>
		/// doc.Create.NewRoom changes the model, so Revit requires an open transaction on doc; the
		/// new room is returned as a SpatialElement.
		/// </summary>
		public override SpatialElement NewElement(Document doc, Phase phase)
			{
			return doc.Create.NewRoom(phase);
			}

		public override Integration.Concepts.IAttributeConfigurationExtended GetAttributeConfiguration(Classes.IRevitCommandData data)
			{
			return GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
			}

		public override ViewModelBase GetSyncFilterResultViewModel(
			Integration.Concepts.IAttributeConfigurationExtended currentConfig,
			IEnumerable<Classes.RevitSpatialElement> revitSpatialElements,
			DbFilter filter)
		{
			// Default attributes put RoomFunctionNumber and Number right after Id, with FullName
			// last. The view model gets its own sync manager, without reload, and the "RoomToRoom"
			// key.
			List<string> galtenixDefaultAttributeIds = new List<string>
                {
                    propertyMapper.GetProperty(x => x.Id).StringId,
                    propertyMapper.GetProperty(x => x.RoomFunctionNumber).StringId,
                    propertyMapper.GetProperty(x => x.Number).StringId,
                    propertyMapper.GetProperty(x => x.FullName).StringId
                };

			return new RevitSyncFilterResultViewModel<Domain.Room, RevitSpatialElement>(currentConfig,
				new Classes.AttributeDefinitionSyncing.RevitSpatialElementSyncManager<Domain.Room>(currentConfig),
				revitSpatialElements,
				builder,
				galtenixDefaultAttributeIds,
				new List<string> {
					"BuiltInParameter.ROOM_NUMBER",
					"BuiltInParameter.ROOM_NAME"
				},
				externalAttributeManager,
				"RoomToRoom",
				filter,
				Infrastructure.DI.Container.Instance.Get<IInjectionFactory<IColumnBuilder<Domain.Room>>>(),
				Infrastructure.DI.Container.Instance.Get<IInjectionFactory<IColumnBuilder>>());
		}

		#endregion
	}
}
