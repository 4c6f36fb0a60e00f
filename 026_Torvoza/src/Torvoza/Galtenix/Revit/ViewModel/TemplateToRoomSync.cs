/*
 * Connects the database's standard room templates (RoomTemplate items) to Revit Room elements for
 * the sync workflow that the SyncType base class drives. The constructor sets the labels, the
 * attribute definition manager and the registry keys for the stored filter. Initialize must then
 * run once to create the room external attribute manager, because both CreateSharedParameters and
 * GetSyncFilterResultViewModel read it. Database items come from GetdPrisatraObjects through the
 * injected builder and Revit rooms come from GetRevitObjects. GetSyncFilterResultViewModel hands
 * the Revit elements, the builder and the current configuration to the result view model.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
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
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room;
using Torvoza.Galtenix.Revit.RevitServices;
using static Torvoza.Galtenix.Revit.RevitServices.RevitObjectFilter;
using Desktop.Common.Registry;
using Room = Autodesk.Revit.DB.Architecture.Room;

namespace Torvoza.Galtenix.Revit.ViewModel
{
	using Language = Languages.Language;
    /// <summary>
    /// Uses RoomTemplate on the database side and Room on the Revit side; TemplateToSpaceSync has
    /// the same shape for spaces.
    /// </summary>
    internal class TemplateToRoomSync : SyncType<RoomTemplate>
	{
	    private readonly DbItemBuilder<RoomTemplate> builder;
        private readonly IItemPropertyMapper<RoomTemplate> propertyMapper;
	    /// <summary>
	    /// Created here rather than injected; GetdPrisatraObjects passes it to
	    /// GetDbAttributesWithKey to supply the room-template attribute definitions.
	    /// </summary>
	    private readonly IConfigurationAttributeDefinitionManager galtenixAttributeManager;

	    public TemplateToRoomSync(DbItemBuilder<RoomTemplate> builder,IItemPropertyMapper<RoomTemplate> propertyMapper)
	    {
            this.builder = builder;
            this.propertyMapper = propertyMapper;

	        galtenixAttributeManager = new RoomTemplateConfigurationAttributeDefinitionManager();
            GaltenixObjectLabel = Language.GetLang("LANG_STANDARD_ROOMS");
	        RevitObjectLabel = Language.GetLang("LANG_ROOM");
	        // These are the same keys TemplateToSpaceSync uses, so a filter stored under them is
	        // common to both syncs.
	        RegistryFilterValueKey = Registry.Key.GaltenixRoomTemplateFilter;
            RegistryFilterFieldKey = Registry.Key.GaltenixRoomTemplateFilterField;
	    }

	    public override AttributeConfiguration.ShowConfigOptions AttributeSelectionOptions
	    {
	        get
	        {
	            return AttributeConfiguration.ShowConfigOptions.ShowStandardRoomAttributeConfigs;
	        }
	    }

	    public override List<IAttributeDescriptor> SearchAttributes
	    {
	        get
            {
                // The list is rebuilt on every read: each basic search attribute definition from
                // the mapper is turned into a descriptor, so each access returns a new list.
                var descriptorBuilder = ItemPropertyMapperAttributeDescriptorBuilder.Create(propertyMapper);
                var searchColumnBuilder = new ItemPropertyMapperSearchColumnBuilder(propertyMapper);
                return searchColumnBuilder.GetBasicSearchAttributeDefinition().Select(p => descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(p)).ToList();
            }
	    }

	    public override IEnumerable<SpatialElement> GetRevitObjects(RevitObjectFilterType selectionType, IRevitCommandData data, Selection selection, bool onlyPrimaryDesignOption)
	    {
            var revitRooms = selectionType.GetRevitElements<Room>(data, selection);
            // A room with no design option sits in the main model and is always kept, while a room
            // inside an option is kept only if that option is primary. For example, a room in a
            // secondary option is dropped when onlyPrimaryDesignOption is true.
            var onlyPrimaryOptionElements = onlyPrimaryDesignOption
                ? revitRooms.Where(r => r.DesignOption == null || r.DesignOption.IsPrimary)
                : revitRooms;
            // When no filtering is requested and the element query returns null, callers get an
            // empty sequence instead of null.
            return onlyPrimaryOptionElements ?? Enumerable.Empty<SpatialElement>();
        }

        public override IEnumerable<RoomTemplate> GetdPrisatraObjects(bool allAttributes, Integration.Concepts.IAttributeConfigurationExtended selectedAttributeConfiguration, DbFilter filter)
        {
            // Id, Name and RoomFunctionNumber are passed as model attributes on every call,
            // whatever the value of allAttributes.
            var modelAttributes = new[]
                {propertyMapper.GetProperty(x => x.Id).StringId, propertyMapper.GetProperty(x => x.Name).StringId, propertyMapper.GetProperty(x => x.RoomFunctionNumber).StringId};
            var dbAttributesWithKey = GetDbAttributesWithKey(selectedAttributeConfiguration, galtenixAttributeManager, modelAttributes);

            // When allAttributes is false, only the set built by GetDbAttributesWithKey is loaded;
            // when it is true, every database attribute of the selected configuration is merged in
            // through AddRangeUnique.
            if (allAttributes)
            {
                dbAttributesWithKey.AddRangeUnique(selectedAttributeConfiguration.AllGaltenixDbAttributes);
            }

            return builder.GetItems(dbAttributesWithKey, filter);
        }

	    public override void Initialize(IRevitCommandData data)
	    {
            // Because of this guard, repeated calls keep the first manager; a later call with
            // different command data does not replace it.
            if (isInitialized)
                return;
	        externalAttributeManager = RevitExternalRoomAttributeManager.Create(data);
            isInitialized = true;
        }

	    public override void CreateSharedParameters(Integration.Concepts.IAttributeConfigurationExtended config, Document doc)
	    {
	        // The direct cast needs Initialize to have assigned a room attribute manager first;
	        // any other manager type throws InvalidCastException here.
	        config.CreateInstanceSharedParameters(((RevitExternalRoomAttributeManager)externalAttributeManager).Category, doc);
	    }

        public override RevitSpatialElementSyncManager<RoomTemplate> GetSyncManager(Integration.Concepts.IAttributeConfigurationExtended attributeConfigurationPersisted)
        {
            // Returns a new manager on every call; nothing is cached.
            return new RevitSpatialElementSyncManager<RoomTemplate>(attributeConfigurationPersisted);
        }

        public override SpatialElement NewElement(Document doc, Phase phase)
	    {
	        // Like any Revit model change, this must run inside an open transaction on doc.
	        return doc.Create.NewRoom(phase);
	    }

	    public override Frontend.WPF.ViewModel.ViewModelBase GetSyncFilterResultViewModel(Integration.Concepts.IAttributeConfigurationExtended currentConfig, IEnumerable<RevitSpatialElement> revitSpatialElements,
            DbFilter filter)
	    {
            // Template columns shown in the result grid; the order here differs from the order in
            // GetdPrisatraObjects.
            var templateBuiltInVisibleAttributes = new List<string>
            {
                propertyMapper.GetProperty(x => x.Id).StringId,
                 propertyMapper.GetProperty(x => x.RoomFunctionNumber).StringId,
                propertyMapper.GetProperty(x => x.Name).StringId
            };

            // Revit built-in room number and name parameters, written as strings and passed as the
            // fixed Revit-side attribute keys.
            var builtInFixedAttributeKeys = new List<string>
            {
                "BuiltInParameter.ROOM_NUMBER",
                "BuiltInParameter.ROOM_NAME"
            };

            // Builds its own sync manager instead of calling GetSyncManager, and passes
            // externalAttributeManager, which is only set after Initialize. The column builder
            // factories are resolved from the global container each time this runs.
            return new RevitSyncFilterResultViewModel<RoomTemplate, RevitSpatialElement>(currentConfig,
                new RevitSpatialElementSyncManager<RoomTemplate>(currentConfig), revitSpatialElements, builder, templateBuiltInVisibleAttributes, builtInFixedAttributeKeys, 
                externalAttributeManager, "TemplateToRoom",filter,
                Container.Instance.Get<IInjectionFactory<IColumnBuilder<RoomTemplate>>>(),
                Container.Instance.Get<IInjectionFactory<IColumnBuilder>>(), false);
	    }

	    public override Integration.Concepts.IAttributeConfigurationExtended GetAttributeConfiguration(IRevitCommandData data)
	    {
	        // Delegates to the plugin, so the configuration is whatever the plugin holds as
	        // current for this command data.
	        return GaltenixRevitPlugin.Plugin.GetCurrentStandardRoomAttributeConfiguration(data);
	    }
	}
}
