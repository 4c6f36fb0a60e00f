/*
 * Links stored room templates (RoomTemplate records) to Revit MEP spaces, with the same structure
 * as the room sync but using Space elements, the space attribute manager and space configurations.
 * The constructor sets labels, shared registry filter keys and a template attribute manager.
 * Initialize must precede CreateSharedParameters and GetSyncFilterResultViewModel, which both
 * depend on the externalAttributeManager it creates. GetRevitObjects supplies the Revit spaces,
 * GetdPrisatraObjects the templates, and GetSyncFilterResultViewModel puts both into one result
 * view model.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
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
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Space;
using Torvoza.Galtenix.Revit.RevitServices;
using Domain;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    class TemplateToSpaceSync : SyncType<RoomTemplate>
    {
        private readonly DbItemMapperBuilderBase<RoomTemplate> builder;
        private readonly IItemPropertyMapper<RoomTemplate> propertyMapper;
        private readonly IConfigurationAttributeDefinitionManager galtenixAttributeManager;

        public TemplateToSpaceSync(DbItemMapperBuilderBase<RoomTemplate> builder, IItemPropertyMapper<RoomTemplate> propertyMapper)
        {
            this.builder = builder;
            this.propertyMapper = propertyMapper;

            // Used by GetdPrisatraObjects to resolve the key attributes of the selected
            // configuration.
            this.galtenixAttributeManager = new RoomTemplateConfigurationAttributeDefinitionManager();

            GaltenixObjectLabel = Language.Language.GetLang("LANG_STANDARD_ROOMS");
            RevitObjectLabel = Language.Language.GetLang("LANG_SPACES");

            // Same keys as TemplateToRoomSync, so rooms and spaces share one stored template
            // filter.
            RegistryFilterValueKey = Registry.Key.GaltenixRoomTemplateFilter;

            RegistryFilterFieldKey = Registry.Key.GaltenixRoomTemplateFilterField;
        }

        public override AttributeConfiguration.ShowConfigOptions AttributeSelectionOptions
        {
            // Offers only standard space attribute configurations in the picker.
            get { return AttributeConfiguration.ShowConfigOptions.ShowStandardSpaceAttributeConfigs; }
        }

        public override List<IAttributeDescriptor> SearchAttributes
        {
            get
            {
                // Recomputed on each read: every basic search definition of the mapper becomes an
                // attribute descriptor.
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
            IEnumerable<Space> spaces = selectionType.GetRevitElements<Space>(data as Torvoza.Galtenix.Revit.Classes.IRevitCommandData, selection);

            // Spaces outside any design option are in the main model and stay; with
            // onlyPrimaryDesignOption true, a space in a secondary option is removed. Filtering is
            // deferred until enumeration.
            IEnumerable<Space> spacesWithPrimaryDesignConfig = onlyPrimaryDesignOption
                ? spaces.Where(r => r.DesignOption == null || r.DesignOption.IsPrimary)
                : spaces;

            // Valid through IEnumerable covariance, since Space derives from SpatialElement.
            var tmp = (IEnumerable<SpatialElement>) spacesWithPrimaryDesignConfig;

            // Ensures the caller gets an empty sequence, not null.
            return tmp ?? Enumerable.Empty<SpatialElement>();
        }


        public override IEnumerable<RoomTemplate> GetdPrisatraObjects(bool allAttributes, IAttributeConfigurationExtended selectedAttributeConfiguration, DbFilter filter)
        {
            // The identifying template properties, requested as persistent ids so they load even
            // if the configuration leaves them out.
            string[] persistentAttributeIds = new[]
            {
                propertyMapper.GetProperty(x => x.Id).StringId,
                propertyMapper.GetProperty(x => x.Name).StringId,
                propertyMapper.GetProperty(x => x.RoomFunctionNumber).StringId
            };

            List<DbAttributeDefinition> definitions = GetDbAttributesWithKey(
                selectedAttributeConfiguration, galtenixAttributeManager, persistentAttributeIds);

            if (allAttributes)
            {
                // allAttributes adds every Galtenix database attribute of the configuration to the
                // key definitions.
                definitions.AddRangeUnique(selectedAttributeConfiguration.AllGaltenixDbAttributes);
            }

            // Templates are loaded for these definitions and limited by the filter.
            IEnumerable<RoomTemplate> items = builder.GetItems(definitions, filter);

            return items;
        }

        public override void Initialize(IRevitCommandData data)
        {
            // isInitialized is inherited; once set, later calls leave the existing manager in
            // place.
            if (isInitialized)
            {
                return;
            }

            // Must be set before CreateSharedParameters, which casts it to
            // RevitExternalSpaceAttributeManager.
            externalAttributeManager = RevitExternalSpaceAttributeManager.Create(data);

            isInitialized = true;
        }

        public override void CreateSharedParameters(IAttributeConfigurationExtended config, Document doc)
        {
            // Instance shared parameters are added on the category of the space attribute manager.
            config.CreateInstanceSharedParameters(((RevitExternalSpaceAttributeManager)externalAttributeManager).Category,
                doc);
        }

        public override RevitSpatialElementSyncManager<RoomTemplate> GetSyncManager(
            IAttributeConfigurationExtended attributeConfigurationPersisted, bool reload = false)
        {
            // The reload flag is passed straight to the new manager.
            return new RevitSpatialElementSyncManager<RoomTemplate>(attributeConfigurationPersisted, reload);
        }

        public override SpatialElement NewElement(Document doc, Phase phase)
        {
            // Creates an unplaced space in the given phase.
            return doc.Create.NewSpace(phase);
        }

        public override ViewModelBase GetSyncFilterResultViewModel(IAttributeConfigurationExtended currentConfig, IEnumerable<RevitSpatialElement> revitSpatialElements, DbFilter filter)
        {
            // Database-side key property ids, in the order Id, RoomFunctionNumber, Name.
            var idProperties = new List<string>
            {
                propertyMapper.GetProperty(x => x.Id).StringId,
                propertyMapper.GetProperty(x=> x.RoomFunctionNumber).StringId,
                propertyMapper.GetProperty(x => x.Name).StringId
            };

            // The same room number and name parameters identify spaces on the Revit side;
            // "TemplateToSpace" names this sync, and the column builder factories come from the DI
            // container.
            return
                new RevitSyncFilterResultViewModel<RoomTemplate, RevitSpatialElement>(currentConfig,
                    new RevitSpatialElementSyncManager<RoomTemplate>(currentConfig), revitSpatialElements, builder,
                    idProperties,
                    new List<string>
                    {
                        "BuiltInParameter.ROOM_NUMBER",
                        "BuiltInParameter.ROOM_NAME"

                    },
                    externalAttributeManager, "TemplateToSpace", filter,
                    Container.Instance.Get<IInjectionFactory<IColumnBuilder<RoomTemplate>>>(),
                    Container.Instance.Get<IInjectionFactory<IColumnBuilder>>());
        }

        public override IAttributeConfigurationExtended GetAttributeConfiguration(IRevitCommandData data)
        {
            // Unlike the room sync, no cast is applied to the plugin's result here.
            return GaltenixRevitPlugin.Plugin.GetCurrentSpaceStandardRoomAttributeConfiguration(data as Torvoza.Galtenix.Revit.Classes.IRevitCommandData);
        }

    }
}
