/*
 * Connects the database's standard room templates to Revit Space elements, following the same
 * steps as the room sync but with Space types throughout. The constructor sets the labels and the
 * attribute definition manager and reuses the room-template filter registry keys. Initialize
 * creates the space external attribute manager once, and shared parameter creation and the result
 * view model both depend on it. Templates are loaded with GetdPrisatraObjects, spaces are gathered
 * with GetRevitObjects, and GetSyncFilterResultViewModel passes both, plus the configuration, on
 * to the result view model.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI.Selection;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Infrastructure.ORM;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.Syncing;
using Languages;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Space;
using Torvoza.Galtenix.Revit.RevitServices;
using static Torvoza.Galtenix.Revit.RevitServices.RevitObjectFilter;
using Desktop.Common.Registry;

namespace Torvoza.Galtenix.Revit.ViewModel
{
	using Language = Languages.Language;
    /// <summary>
    /// The database side is still RoomTemplate; only the Revit side and the attribute managers
    /// differ from TemplateToRoomSync.
    /// </summary>
    internal class TemplateToSpaceSync : SyncType<RoomTemplate>
	{
	    private readonly DbItemBuilder<RoomTemplate> builder;
        private readonly IItemPropertyMapper<RoomTemplate> propertyMapper;
	    /// <summary>
	    /// Room-template definitions are used here for spaces too, since the database items are the
	    /// same RoomTemplate type.
	    /// </summary>
	    private readonly IConfigurationAttributeDefinitionManager galtenixAttributeManager;

	    public TemplateToSpaceSync(DbItemBuilder<RoomTemplate> builder,IItemPropertyMapper<RoomTemplate> propertyMapper)
	    {
	        this.builder = builder;
	        this.propertyMapper = propertyMapper;

            galtenixAttributeManager = new RoomTemplateConfigurationAttributeDefinitionManager();
	        GaltenixObjectLabel = Language.GetLang("LANG_STANDARD_ROOMS");
	        RevitObjectLabel = Language.GetLang("LANG_SPACES");
	        // Shared with TemplateToRoomSync, so a filter stored under these keys applies to both
	        // syncs.
	        RegistryFilterValueKey = Registry.Key.GaltenixRoomTemplateFilter;
            RegistryFilterFieldKey = Registry.Key.GaltenixRoomTemplateFilterField;
	    }

	    public override AttributeConfiguration.ShowConfigOptions AttributeSelectionOptions
	    {
	        get
	        {
	            return AttributeConfiguration.ShowConfigOptions.ShowStandardSpaceAttributeConfigs;
	        }
	    }

        public override List<IAttributeDescriptor> SearchAttributes
        {
            get
            {
                // A fresh descriptor list is built from the mapper's basic search definitions on
                // every read.
                var descriptorBuilder = ItemPropertyMapperAttributeDescriptorBuilder.Create(propertyMapper);
                var searchColumnBuilder = new ItemPropertyMapperSearchColumnBuilder(propertyMapper);
                return searchColumnBuilder.GetBasicSearchAttributeDefinition().Select(p => descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(p)).ToList();
            }
        }

        public override IEnumerable<SpatialElement> GetRevitObjects(RevitObjectFilterType selectionType, IRevitCommandData data, Selection selection,
            bool onlyPrimaryDesignOption)
        {
            var revitSpaces = selectionType.GetRevitElements<Space>(data, selection);
            // A space with a null DesignOption is in the main model and is always kept; a space in
            // an option survives only if that option is primary.
            var onlyPrimaryOptionElements = onlyPrimaryDesignOption
                ? revitSpaces.Where(r => r.DesignOption == null || r.DesignOption.IsPrimary)
                : revitSpaces;
            // When the flag is false and the query returns null, an empty sequence replaces the
            // null.
            return onlyPrimaryOptionElements ?? Enumerable.Empty<SpatialElement>();
        }

        public override IEnumerable<RoomTemplate> GetdPrisatraObjects(bool allAttributes, Integration.Concepts.IAttributeConfigurationExtended selectedAttributeConfiguration, DbFilter filter)
        {
            // These three template properties are passed as model attributes on every call,
            // independent of allAttributes.
            var modelAttributes = new[]
                { propertyMapper.GetProperty(x => x.Id).StringId,propertyMapper.GetProperty(x => x.Name).StringId , propertyMapper.GetProperty(x => x.RoomFunctionNumber).StringId };
            var dbAttributesWithKey = GetDbAttributesWithKey(selectedAttributeConfiguration, galtenixAttributeManager, modelAttributes);

            // When true, all database attributes of the selected configuration are merged in
            // through AddRangeUnique before the builder query.
            if (allAttributes)
            {
                dbAttributesWithKey.AddRangeUnique(selectedAttributeConfiguration.AllGaltenixDbAttributes);
            }

            return builder.GetItems(dbAttributesWithKey, filter);
        }

	    public override void Initialize(IRevitCommandData data)
	    {
	        // Later calls return early and keep the manager made from the first command data.
	        if (isInitialized)
	            return;
            externalAttributeManager = RevitExternalSpaceAttributeManager.Create(data);
	        isInitialized = true;
	    }

        public override void CreateSharedParameters(Integration.Concepts.IAttributeConfigurationExtended config, Document doc)
        {
            // The cast assumes Initialize has already run; a manager of another type throws
            // InvalidCastException.
            config.CreateInstanceSharedParameters(((RevitExternalSpaceAttributeManager)externalAttributeManager).Category, doc);
        }

        public override RevitSpatialElementSyncManager<RoomTemplate> GetSyncManager(Integration.Concepts.IAttributeConfigurationExtended attributeConfigurationPersisted)
        {
            // A new manager is created on every call.
            return new RevitSpatialElementSyncManager<RoomTemplate>(attributeConfigurationPersisted);
        }

        public override SpatialElement NewElement(Document doc, Phase phase)
	    {
	        // Creates the space in the given phase; this must happen inside an open Revit
	        // transaction.
	        return doc.Create.NewSpace(phase);
	    }

	    public override Frontend.WPF.ViewModel.ViewModelBase GetSyncFilterResultViewModel(Integration.Concepts.IAttributeConfigurationExtended currentConfig, IEnumerable<RevitSpatialElement> revitSpatialElements,
	        DbFilter filter)
	    {
	        // Template columns made visible in the result view: identity, function number and
	        // name.
	        var templateBuiltInVisibleAttributes = new List<string>
	        {
	            propertyMapper.GetProperty(x => x.Id).StringId,
	            propertyMapper.GetProperty(x => x.RoomFunctionNumber).StringId,
	            propertyMapper.GetProperty(x => x.Name).StringId
	        };
	        // The space sync uses the same room number and name built-in parameter keys as the
	        // room sync.
	        var builtInFixedAttributeKeys = new List<string>
	        {
	            "BuiltInParameter.ROOM_NUMBER",
	            "BuiltInParameter.ROOM_NAME"
	        };

            // Creates a separate sync manager and uses externalAttributeManager, so Initialize
            // must precede this call; the view model is identified as "TemplateToSpace".
            return new RevitSyncFilterResultViewModel<RoomTemplate, RevitSpatialElement>(currentConfig,
                new RevitSpatialElementSyncManager<RoomTemplate>(currentConfig), revitSpatialElements, builder, templateBuiltInVisibleAttributes, builtInFixedAttributeKeys, 
                externalAttributeManager, "TemplateToSpace", 
                filter,
                Container.Instance.Get<IInjectionFactory<IColumnBuilder<RoomTemplate>>>(),
                Container.Instance.Get<IInjectionFactory<IColumnBuilder>>(), false);
        }

        public override Integration.Concepts.IAttributeConfigurationExtended GetAttributeConfiguration(IRevitCommandData data)
	    {
	        // Takes the space variant of the plugin's current standard room configuration, not the
	        // room one.
	        return GaltenixRevitPlugin.Plugin.GetCurrentSpaceStandardRoomAttributeConfiguration(data);
	    }
	}
}
