/*
 * Pairs Room database items with Revit Room elements. The constructor fixes labels and registry
 * filter keys, and Initialize sets the room external attribute manager that CreateSharedParameters
 * and GetSyncFilterResultViewModel rely on. GetdPrisatraObjects fetches database rooms with the
 * key attributes Id, FullName and RoomFunctionNumber, plus all configured attributes when asked.
 * GetRevitObjects collects Revit rooms, and NewElement creates a new Revit room in a given phase.
 */
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room;
using Torvoza.Galtenix.Revit.RevitServices;
using static Torvoza.Galtenix.Revit.RevitServices.RevitObjectFilter;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Domain;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Internal;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.Syncing;
using Desktop.Common;
using Desktop.Common.Registry;
using Languages;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.ViewModel;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Language = Languages.Language;
    internal class RoomToRoomSync : SyncType<Room>
    {
        private readonly DbItemBuilder<Room> builder;
        private readonly IItemPropertyMapper<Room> propertyMapper;
        /// <summary>
        /// Used only in GetdPrisatraObjects, to resolve the key descriptors to database attribute
        /// definitions.
        /// </summary>
        private readonly IConfigurationAttributeDefinitionManager galtenixAttributeManager;

        public RoomToRoomSync(DbItemBuilder<Room> builder, IItemPropertyMapper<Room> propertyMapper)
        {
            this.builder = builder;
            this.propertyMapper = propertyMapper;
            galtenixAttributeManager = new RoomConfigurationAttributeDefinitionManager();
            this.GaltenixObjectLabel = Language.GetLang("LANG_ROOM");
            this.RevitObjectLabel = Language.GetLang("LANG_ROOM");
            this.RegistryFilterValueKey = Registry.Key.GaltenixRoomFilter;
            this.RegistryFilterFieldKey = Registry.Key.GaltenixRoomFilterField;
        }

        public override void Initialize(IRevitCommandData data)
        {
            if (this.isInitialized) return;
            // Stored once. The guard above means later calls keep the manager built from the first
            // data passed.
            this.externalAttributeManager = RevitExternalRoomAttributeManager.Create(data);
            this.isInitialized = true;
        }

        /// <summary>
        /// Each access builds a new list from the room filter text attributes.
        /// </summary>
        public override List<IAttributeDescriptor> SearchAttributes => GetRoomFilterTextAttributes.BuildSearcheableAttributes().ToList();
        public override ShowConfigOptions AttributeSelectionOptions => ShowConfigOptions.ShowRoomAttributeConfigs;
        public override IEnumerable<Room> GetdPrisatraObjects(bool allAttributes, IAttributeConfigurationExtended selectedAttributeConfiguration, DbFilter filter)
        {
            // Existing key descriptors
            string[] keyDescriptors = { propertyMapper.GetProperty(x => x.Id).StringId, propertyMapper.GetProperty(x => x.FullName).StringId, propertyMapper.GetProperty(x => x.RoomFunctionNumber).StringId };

            // Find all existing attributes in database that must be for key descriptors and setup config
            var definitions = GetDbAttributesWithKey(selectedAttributeConfiguration, this.galtenixAttributeManager, keyDescriptors);

            // Add attributes
            if (allAttributes)
            {
                // The configuration's full attribute list is added on top of the key definitions
                // through AddRangeUnique.
                definitions.AddRangeUnique(selectedAttributeConfiguration.AllGaltenixDbAttributes);
            }

            return this.builder.GetItems(definitions, filter);
        }

        public override IEnumerable<SpatialElement> GetRevitObjects(RevitObjectFilterType selectionType,
            IRevitCommandData data, Selection selection, bool onlyPrimaryDesignOption)
        {
            // Revit rooms are gathered according to selectionType. With onlyPrimaryDesignOption
            // set, rooms in a non-primary design option are dropped, while rooms with no design
            // option are kept.
            var results = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Architecture.Room>(selectionType, data, selection);

            var elements = onlyPrimaryDesignOption ?
                results.Where(r => r.DesignOption == null || r.DesignOption.IsPrimary) :
                results;

            // Only the unfiltered branch can reach this fallback, because Where never returns
            // null.
            return elements ?? Enumerable.Empty<SpatialElement>();
        }


        public override void CreateSharedParameters(IAttributeConfigurationExtended config, Document doc)
        {
            // The cast depends on Initialize having stored a room attribute manager. Its category
            // receives the instance shared parameters.
            config.CreateInstanceSharedParameters(((RevitExternalRoomAttributeManager)externalAttributeManager).Category, doc);
        }

        public override RevitSpatialElementSyncManager<Room> GetSyncManager(IAttributeConfigurationExtended config)
        {
            // Each call returns a new manager bound to the given configuration.
            return new RevitSpatialElementSyncManager<Room>(config);
        }

        public override SpatialElement NewElement(Document doc, Phase phase)
        {
            // The new room is created through the document's creation API in the given phase.
            return doc.Create.NewRoom(phase);
        }

        public override IAttributeConfigurationExtended GetAttributeConfiguration(IRevitCommandData data)
        {
            // The room attribute configuration is used, matching ShowRoomAttributeConfigs.
            return GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
        }

        public override ViewModelBase GetSyncFilterResultViewModel(IAttributeConfigurationExtended currentConfig, IEnumerable<RevitSpatialElement> revitSpatialElements, DbFilter filter)
        {
            // Four columns are shown in the order Id, RoomFunctionNumber, Number, FullName.
            var displayKeys = new List<string>
                {
                    this.propertyMapper.GetProperty(x => x.Id).StringId,
                    this.propertyMapper.GetProperty(x => x.RoomFunctionNumber).StringId,
                    this.propertyMapper.GetProperty(x => x.Number).StringId,
                    this.propertyMapper.GetProperty(x => x.FullName).StringId
                };

            // Revit rooms are matched through the room number and name built-in parameters, and
            // "RoomToRoom" identifies this variant. The final flag is false, and column builder
            // factories come from the DI container.
            return new RevitSyncFilterResultViewModel<Room, RevitSpatialElement>(currentConfig, new RevitSpatialElementSyncManager<Room>(currentConfig), revitSpatialElements, builder, displayKeys, new List<string> { "BuiltInParameter.ROOM_NUMBER", "BuiltInParameter.ROOM_NAME" },
                externalAttributeManager, "RoomToRoom", filter, Container.Instance.Get<IInjectionFactory<IColumnBuilder<Room>>>(), Container.Instance.Get<IInjectionFactory<IColumnBuilder>>(), false);

        }
    }
}
