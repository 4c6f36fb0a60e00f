/*
 * Pairs RoomLevel database items with Revit Area elements for syncing. The constructor fixes the
 * labels and registry filter keys and creates the room-level attribute definition manager.
 * Initialize must run before CreateSharedParameters or GetSyncFilterResultViewModel, because both
 * read the externalAttributeManager it sets. GetdPrisatraObjects loads database items with their
 * key attributes and, optionally, every configured attribute. GetRevitObjects gathers areas.
 * NewElement always throws, so this sync type cannot produce new Revit elements.
 */
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Area;
using Torvoza.Galtenix.Revit.RevitServices;
using static Torvoza.Galtenix.Revit.RevitServices.RevitObjectFilter;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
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
using Level = Autodesk.Revit.DB.Level;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Language = Languages.Language;
    internal class RoomLevelSyncType : SyncType<RoomLevel>
    {
        private readonly DbItemBuilder<RoomLevel> builder;
        private readonly IItemPropertyMapper<RoomLevel> propertyMapper;
        /// <summary>
        /// Used only in GetdPrisatraObjects, to locate the database attribute definitions behind
        /// the key descriptors.
        /// </summary>
        private readonly IConfigurationAttributeDefinitionManager galtenixAttributeManager;

        public RoomLevelSyncType(DbItemBuilder<RoomLevel> builder, IItemPropertyMapper<RoomLevel> propertyMapper)
        {
            this.builder = builder;
            this.propertyMapper = propertyMapper;
            galtenixAttributeManager = new RoomLevelConfigurationAttributeDefinitionManager();
            this.GaltenixObjectLabel = Language.GetLang("LANG_FUNCTIONS");
            this.RevitObjectLabel = Language.GetLang("LANG_SQMS");
            this.RegistryFilterValueKey = Registry.Key.GaltenixRoomLevelFilter;
            this.RegistryFilterFieldKey = Registry.Key.GaltenixRoomLevelFilterField;
        }

        public override ShowConfigOptions AttributeSelectionOptions => ShowConfigOptions.ShowAreaAttributeConfigs;
        public override List<IAttributeDescriptor> SearchAttributes
        {
            get
            {
                // Both builders are rebuilt on every get, so each access returns a new list.
                var descriptorBuilder = ItemPropertyMapperAttributeDescriptorBuilder.Create(propertyMapper);


                var columnBuilder = new ItemPropertyMapperSearchColumnBuilder(propertyMapper);

                // Only the basic search attribute definitions are turned into descriptors.
                return columnBuilder.GetBasicSearchAttributeDefinition()
                    .Select(p => descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(p))
                    .ToList();
            }
        }

        public override IEnumerable<SpatialElement> GetRevitObjects(RevitObjectFilterType selectionType,
            IRevitCommandData data, Selection selection, bool onlyPrimaryDesignOption)
        {
            // Elements are gathered according to selectionType. With onlyPrimaryDesignOption set,
            // areas in a non-primary design option are dropped, while areas with no design option
            // are kept.
            var results = RevitUtils.GetRevitElements<Area>(selectionType, data, selection);

            var elements = onlyPrimaryDesignOption ?
                results.Where(r => r.DesignOption == null || r.DesignOption.IsPrimary) :
                results;

            // The null fallback can only apply to the unfiltered branch, because Where never
            // returns null.
            return elements ?? Enumerable.Empty<SpatialElement>();
        }

        /// <summary>
        /// The Id, Name and FullNumber properties are always requested so that items can be
        /// matched. When allAttributes is true, the configuration's full attribute list is merged
        /// in through AddRangeUnique before the builder queries with the filter.
        /// </summary>
        public override IEnumerable<RoomLevel> GetdPrisatraObjects(bool allAttributes, IAttributeConfigurationExtended selectedAttributeConfiguration,
            DbFilter filter)
        {
            // Existing key descriptors
            var keyDescriptors = new[] { propertyMapper.GetProperty(x => x.Id).StringId, propertyMapper.GetProperty(x => x.Name).StringId, propertyMapper.GetProperty(x => x.FullNumber).StringId };

            // Find all existing attributes in database that must be for key descriptors and setup config
            var definitions = GetDbAttributesWithKey(selectedAttributeConfiguration, galtenixAttributeManager, keyDescriptors);

            // Add attributes
            if (allAttributes)
            {
                definitions.AddRangeUnique(selectedAttributeConfiguration.AllGaltenixDbAttributes);
            }

            return builder.GetItems(definitions, filter);
        }

        public override IAttributeConfigurationExtended GetAttributeConfiguration(IRevitCommandData data)
        {
            // The area attribute configuration is used, matching the ShowAreaAttributeConfigs
            // option above.
            return GaltenixRevitPlugin.Plugin.GetCurrentAreaAttributeConfiguration(data);
        }

        public override void Initialize(IRevitCommandData data)
        {
            // Later calls keep the manager built from the first data passed.
            if (this.isInitialized) return;
            this.externalAttributeManager = RevitExternalAreaAttributeManager.Create(data);
            this.isInitialized = true;
        }

        public override void CreateSharedParameters(IAttributeConfigurationExtended config, Document doc)
        {
            // The cast depends on Initialize having stored an area attribute manager. That
            // manager's category receives the instance shared parameters.
            config.CreateInstanceSharedParameters(((RevitExternalAreaAttributeManager)this.externalAttributeManager).Category, doc);
        }

        public override RevitSpatialElementSyncManager<RoomLevel> GetSyncManager(IAttributeConfigurationExtended attributeConfigurationPersisted)
        {
            // Each call returns a new manager bound to the given configuration.
            return new RevitSpatialElementSyncManager<RoomLevel>(attributeConfigurationPersisted);
        }

        public override SpatialElement NewElement(Document doc, Phase phase)
        {
            // Unlike the room and space sync types, this one never creates elements.
            throw new InvalidOperationException("Can not crate new area objects");
        }

        public override ViewModelBase GetSyncFilterResultViewModel(IAttributeConfigurationExtended currentConfig, IEnumerable<RevitSpatialElement> revitSpatialElements, DbFilter filter)
        {
            // The display order is Id, FullNumber, Name, which differs from the key descriptor
            // order in GetdPrisatraObjects.
            var displayKeys = new List<string>
            {
                propertyMapper.GetProperty(x => x.Id).StringId,
                propertyMapper.GetProperty(x => x.FullNumber).StringId,
                propertyMapper.GetProperty(x => x.Name).StringId
            };

            // Revit elements are matched through the room number and name built-in parameters, and
            // "RoomLevelToArea" identifies this variant. The final argument is true here and false
            // in the room and space variants. Column builder factories come from the DI container.
            return new RevitSyncFilterResultViewModel<RoomLevel, RevitSpatialElement>(currentConfig, new RevitSpatialElementSyncManager<RoomLevel>(currentConfig), revitSpatialElements,
                builder, displayKeys, new List<string>{"BuiltInParameter.ROOM_NUMBER","BuiltInParameter.ROOM_NAME"} , externalAttributeManager,"RoomLevelToArea", filter,
                Container.Instance.Get<IInjectionFactory<IColumnBuilder<RoomLevel>>>(), Container.Instance.Get<IInjectionFactory<IColumnBuilder>>(),true);
        }
    }
}
