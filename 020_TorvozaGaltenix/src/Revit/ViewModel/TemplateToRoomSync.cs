/*
 * Links stored room templates (RoomTemplate records) to Revit rooms, as a SyncType. The
 * constructor fixes the labels, the registry filter keys and a template attribute manager.
 * Initialize must run before CreateSharedParameters or GetSyncFilterResultViewModel, because both
 * use the externalAttributeManager it sets. GetRevitObjects gathers the Revit side, and
 * GetdPrisatraObjects loads the database side through the injected builder.
 * GetSyncFilterResultViewModel hands both sides and the key properties to one result view model.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI.Selection;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Infrastructure.DI;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.Syncing;
using IRevitCommandData = Torvoza.Galtenix.Revit.Classes.IRevitCommandData;
using Torvoza.Galtenix.Classes.Registry;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room;
using Torvoza.Galtenix.Revit.RevitServices;
using Domain;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    class TemplateToRoomSync : SyncType<RoomTemplate>
    {
        private readonly DbItemMapperBuilderBase<RoomTemplate> builder;
        private readonly IItemPropertyMapper<RoomTemplate> propertyMapper;
        private readonly IConfigurationAttributeDefinitionManager galtenixAttributeManager;

        public TemplateToRoomSync(DbItemMapperBuilderBase<RoomTemplate> builder, IItemPropertyMapper<RoomTemplate> propertyMapper)
        {
            this.builder = builder;
            this.propertyMapper = propertyMapper;

            // Created here rather than injected; GetdPrisatraObjects passes it to
            // GetDbAttributesWithKey to resolve the key attributes of the selected configuration.
            this.galtenixAttributeManager = new RoomTemplateConfigurationAttributeDefinitionManager();

            GaltenixObjectLabel = Language.Language.GetLang("LANG_STANDARD_ROOMS");
            RevitObjectLabel = Language.Language.GetLang("LANG_ROOM");

            // TemplateToSpaceSync sets the same two keys, so both sync types store their template
            // filter under the same registry entries.
            RegistryFilterValueKey = Registry.Key.GaltenixRoomTemplateFilter;

            RegistryFilterFieldKey = Registry.Key.GaltenixRoomTemplateFilterField;
        }

        public override AttributeConfiguration.ShowConfigOptions AttributeSelectionOptions
        {
            // Restricts the configuration picker to standard room attribute configs, which match
            // the rooms this type syncs.
            get { return AttributeConfiguration.ShowConfigOptions.ShowStandardRoomAttributeConfigs; }
        }

        public override List<IAttributeDescriptor> SearchAttributes
        {
            get
            {
                // Built on each read from the property mapper, so the list reflects the mapper's
                // basic search definitions, each turned into a descriptor.
                var descriptorBuilder = new ItemPropertyMapperAttributeDescriptorBuilder(propertyMapper);

                var b = new ItemPropertyMapperSearchColumnBuilder(propertyMapper);

                return
                    b.GetBasicSearchAttributeDefinition()
                        .Select(p => descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(p))
                        .ToList();
            }
        }

        public override IEnumerable<SpatialElement> GetRevitObjects(RevitObjectFilterType selectionType,
            IRevitCommandData data, Selection selection, bool onlyPrimaryDesignOption)
        {
            IEnumerable<Room> rooms = selectionType.GetRevitElements<Room>(data as Torvoza.Galtenix.Revit.Classes.IRevitCommandData, selection);

            // A room with no design option belongs to the main model and is kept; a room in a
            // non-primary option is dropped when onlyPrimaryDesignOption is true. The Where is
            // deferred, so filtering runs when the caller enumerates.
            IEnumerable<Room> roomsWithPrimaryDesignConfig = onlyPrimaryDesignOption
                ? rooms.Where(r => r.DesignOption == null || r.DesignOption.IsPrimary)
                : rooms;

            // The cast relies on IEnumerable covariance, since Room derives from SpatialElement.
            var spaces = (IEnumerable<SpatialElement>) roomsWithPrimaryDesignConfig;

            // Callers receive an empty sequence rather than null.
            return spaces ?? Enumerable.Empty<SpatialElement>();
        }

        public override IEnumerable<RoomTemplate> GetdPrisatraObjects(bool allAttributes,
            IAttributeConfigurationExtended selectedAttributeConfiguration, DbFilter filter)
        {
            // Id, Name and RoomFunctionNumber are the template's identifying properties, passed as
            // persistent ids so they are requested whatever the selected configuration holds.
            var persistentAttributeIds = new[]
            {
                propertyMapper.GetProperty(x => x.Id).StringId,
                propertyMapper.GetProperty(x => x.Name).StringId,
                propertyMapper.GetProperty(x => x.RoomFunctionNumber).StringId
            };

            List<DbAttributeDefinition> definitions = GetDbAttributesWithKey(
                selectedAttributeConfiguration, galtenixAttributeManager, persistentAttributeIds);

            if (allAttributes)
            {
                // With allAttributes set, every Galtenix database attribute of the configuration
                // is appended to the key definitions.
                definitions.AddRangeUnique(selectedAttributeConfiguration.AllGaltenixDbAttributes);
            }

            // The builder loads the templates for these definitions, narrowed by the filter.
            return builder.GetItems(definitions, filter);
        }

        public override void Initialize(IRevitCommandData data)
        {
            // isInitialized comes from the base, so repeated calls keep the first manager.
            if (isInitialized)
            {
                return;
            }

            // CreateSharedParameters later casts this field to RevitExternalRoomAttributeManager,
            // so it must be created here first.
            externalAttributeManager = RevitExternalRoomAttributeManager.Create(data);

            isInitialized = true;
        }

        public override void CreateSharedParameters(IAttributeConfigurationExtended config, Document doc)
        {
            // Shared parameters are created as instance parameters on the category held by the
            // room attribute manager.
            config.CreateInstanceSharedParameters(((RevitExternalRoomAttributeManager) externalAttributeManager).Category,
                doc);
        }

        public override RevitSpatialElementSyncManager<RoomTemplate> GetSyncManager(
            IAttributeConfigurationExtended attributeConfigurationPersisted, bool reload = false)
        {
            return new RevitSpatialElementSyncManager<RoomTemplate>(attributeConfigurationPersisted, reload);
        }

        public override SpatialElement NewElement(Document doc, Phase phase)
        {
            // Creates an unplaced room in the given phase.
            return doc.Create.NewRoom(phase);
        }

        public override ViewModelBase GetSyncFilterResultViewModel(IAttributeConfigurationExtended currentConfig,
            IEnumerable<RevitSpatialElement> revitSpatialElements, DbFilter filter)
        {
            // Key property ids on the database side; here the order is Id, RoomFunctionNumber,
            // Name.
            var idProperties = new List<string>
            {
                propertyMapper.GetProperty(x => x.Id).StringId,
                propertyMapper.GetProperty(x=> x.RoomFunctionNumber).StringId,
                propertyMapper.GetProperty(x => x.Name).StringId
            };

            // The Revit-side identifiers are the room number and name parameters, given as
            // strings; "TemplateToRoom" names this sync, and the two column builder factories are
            // resolved from the DI container. A new sync manager is built without reload.
            return
                new RevitSyncFilterResultViewModel<RoomTemplate, RevitSpatialElement>(currentConfig,
                    new RevitSpatialElementSyncManager<RoomTemplate>(currentConfig), revitSpatialElements, builder,
                    idProperties,
                    new List<string>
                    {
                        "BuiltInParameter.ROOM_NUMBER",
                        "BuiltInParameter.ROOM_NAME"

                    },
                    externalAttributeManager, "TemplateToRoom", filter,
                    Container.Instance.Get<IInjectionFactory<IColumnBuilder<RoomTemplate>>>(),
                    Container.Instance.Get<IInjectionFactory<IColumnBuilder>>());
        }

        public override IAttributeConfigurationExtended GetAttributeConfiguration(IRevitCommandData data)
        {
            // The plugin's result is cast to the extended configuration interface this type
            // requires.
            return (IAttributeConfigurationExtended) GaltenixRevitPlugin.Plugin.GetCurrentStandardRoomAttributeConfiguration(data as Torvoza.Galtenix.Revit.Classes.IRevitCommandData);
        }
    }
}
