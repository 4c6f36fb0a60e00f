/*
 * Pairs Room database items with Revit MEP Space elements. It shares the database side, the room
 * attribute definition manager and the registry filter keys with the room-to-room sync, but uses
 * the space external attribute manager and the space attribute configuration. Initialize must run
 * before CreateSharedParameters or GetSyncFilterResultViewModel, since both read the manager it
 * stores. GetdPrisatraObjects loads database rooms by key attributes, GetRevitObjects collects
 * spaces, and NewElement creates a space in a given phase.
 */
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Space;
using Torvoza.Galtenix.Revit.RevitServices;
using static Torvoza.Galtenix.Revit.RevitServices.RevitObjectFilter;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI.Selection;
using Desktop.Common;
using Desktop.Common.Registry;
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
using Languages;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.ViewModel;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Language = Languages.Language;
    internal class RoomToSpaceSync : SyncType<Room>
    {
        private readonly DbItemBuilder<Room> builder;
        private readonly IItemPropertyMapper<Room> propertyMapper;
        /// <summary>
        /// Room-based even though the Revit side is spaces, because the database items are rooms.
        /// It is used only in GetdPrisatraObjects.
        /// </summary>
        private readonly IConfigurationAttributeDefinitionManager galtenixAttributeManager;

        public RoomToSpaceSync(DbItemBuilder<Room> builder, IItemPropertyMapper<Room> propertyMapper)
        {
            this.builder = builder;
            this.propertyMapper = propertyMapper;
            // The same definition manager as the room-to-room sync, since the database side is the
            // same.
            galtenixAttributeManager = new RoomConfigurationAttributeDefinitionManager();
            this.GaltenixObjectLabel = Language.GetLang("LANG_ROOM");
            this.RevitObjectLabel = Language.GetLang("LANG_SPACES");
            this.RegistryFilterValueKey = Registry.Key.GaltenixRoomFilter;
            this.RegistryFilterFieldKey = Registry.Key.GaltenixRoomFilterField;
        }

        public override void Initialize(IRevitCommandData data)
        {
            if (this.isInitialized) return;
            // Stored once. Later calls keep the manager built from the first data passed.
            this.externalAttributeManager = RevitExternalSpaceAttributeManager.Create(data);
            this.isInitialized = true;
        }

        /// <summary>
        /// Uses the same room filter text attributes as the room-to-room sync, and builds a new
        /// list on each access.
        /// </summary>
        public override List<IAttributeDescriptor> SearchAttributes => GetRoomFilterTextAttributes.BuildSearcheableAttributes().ToList();
        public override ShowConfigOptions AttributeSelectionOptions => ShowConfigOptions.ShowSpaceAttributeConfigs;
        public override IEnumerable<Room> GetdPrisatraObjects(bool allAttributes, IAttributeConfigurationExtended selectedAttributeConfiguration, DbFilter filter)
        {
            // Existing key descriptors
            string[] keyDescriptors = { propertyMapper.GetProperty(x => x.Id).StringId, propertyMapper.GetProperty(x => x.FullName).StringId, propertyMapper.GetProperty(x => x.RoomFunctionNumber).StringId };

            // Find all existing attributes in database that must be for key descriptors and setup config
            var definitions = GetDbAttributesWithKey(selectedAttributeConfiguration, this.galtenixAttributeManager, keyDescriptors);

            // Add attributes
            if (allAttributes)
            {
                // With allAttributes set, the configuration's full attribute list is merged in
                // through AddRangeUnique.
                definitions.AddRangeUnique(selectedAttributeConfiguration.AllGaltenixDbAttributes);
            }

            return this.builder.GetItems(definitions, filter);
        }

        public override IEnumerable<SpatialElement> GetRevitObjects(RevitObjectFilterType selectionType,
            IRevitCommandData data, Selection selection, bool onlyPrimaryDesignOption)
        {
            // Spaces are gathered according to selectionType. With onlyPrimaryDesignOption set,
            // spaces in a non-primary design option are dropped, while spaces with no design
            // option are kept.
            var results = RevitUtils.GetRevitElements<Space>(selectionType, data, selection);
            var elements = onlyPrimaryDesignOption ?
                results.Where(r => r.DesignOption == null || r.DesignOption.IsPrimary) :
                results;

            // Only the unfiltered branch can produce null here, because Where never returns null.
            return elements ?? Enumerable.Empty<SpatialElement>();
        }


        public override void CreateSharedParameters(IAttributeConfigurationExtended config, Document doc)
        {
            // The cast depends on Initialize having stored a space attribute manager. Its category
            // receives the instance shared parameters.
            config.CreateInstanceSharedParameters(((RevitExternalSpaceAttributeManager)externalAttributeManager).Category, doc);
        }

        public override RevitSpatialElementSyncManager<Room> GetSyncManager(IAttributeConfigurationExtended attributeConfigurationPersisted)
        {
            // Each call returns a new manager bound to the given configuration.
            return new RevitSpatialElementSyncManager<Room>(attributeConfigurationPersisted);
        }

        public override SpatialElement NewElement(Document doc, Phase phase)
        {
            // Creates a space rather than a room, which is why this sync can add Revit spaces for
            // database rooms.
            return doc.Create.NewSpace(phase);
        }

        public override ViewModelBase GetSyncFilterResultViewModel(IAttributeConfigurationExtended currentConfig, IEnumerable<RevitSpatialElement> revitSpatialElements, DbFilter filter)
        {
            // Same column order as the room-to-room sync: Id, RoomFunctionNumber, Number,
            // FullName.
            var displayKeys = new List<string>
                {
                    this.propertyMapper.GetProperty(x => x.Id).StringId,
                    this.propertyMapper.GetProperty(x => x.RoomFunctionNumber).StringId,
                    this.propertyMapper.GetProperty(x => x.Number).StringId,
                    this.propertyMapper.GetProperty(x => x.FullName).StringId
                };

            // Spaces are matched through the room number and name built-in parameters, and
            // "RoomToSpace" identifies this variant. The final flag is false, and column builder
            // factories come from the DI container.
            return new RevitSyncFilterResultViewModel<Room, RevitSpatialElement>(currentConfig, new RevitSpatialElementSyncManager<Room>(currentConfig), revitSpatialElements, builder, displayKeys, new List<string> { "BuiltInParameter.ROOM_NUMBER", "BuiltInParameter.ROOM_NAME" },
                externalAttributeManager, "RoomToSpace", filter, Container.Instance.Get<IInjectionFactory<IColumnBuilder<Room>>>(), Container.Instance.Get<IInjectionFactory<IColumnBuilder>>(), false);

        }

        public override IAttributeConfigurationExtended GetAttributeConfiguration(IRevitCommandData data)
        {
            // The space configuration is used, matching ShowSpaceAttributeConfigs.
            return GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data);
        }
    }
}
