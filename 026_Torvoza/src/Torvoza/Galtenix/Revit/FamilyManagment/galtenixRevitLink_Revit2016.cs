/*
 * Declares the shared contracts of a Revit add-in that links Revit elements with Galtenix database
 * items: enums, delegates and interfaces for unlinking, choosing MEP systems, reacting to element
 * changes, listing and merging equipment, syncing rooms and spaces, and grouping attribute
 * configurations. None of the members has a body, so behaviour lives in the implementers. The
 * types meet through a few shared pieces: `IRevitCommandData` reaches the updater, the sync type
 * and the wrapper, and `IAttributeConfigurationExtended` ties the configuration selector to the
 * sync methods. `ShowConfigOptions` is a bit mask that callers combine to pick which kinds of
 * attribute configuration to offer.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms
{
	/// <summary>
	/// Picks which of the two spatial element kinds an import works on; an uninitialised field of
	/// this type reads as Room, the member with value 0.
	/// </summary>
	public enum TargetSpatialElement
	{
		Room,
		Space
	}
}
namespace Torvoza.Galtenix.Revit.Linking
{
    using Infrastructure.ORM;
    using Integration.Concepts;
    using Integration.Concepts.Model;

    public interface IUnlinkingService
    {
        /// <summary>
        /// Takes the pairing of an external item with a parametric item, so one call gets both
        /// sides of a link.
        /// </summary>
        void Unlink(ILinkedItem<IExternalItem, IParametricItem> linkedItem);
    }
}
namespace Torvoza.Galtenix.Revit.Systems.View
{
    using System;
    using System.Collections;
    using Frontend.WPF.View;

    /// <summary>
    /// The contract for vies that want to show a list of selectable items.
    /// </summary>
    public interface IListView : IView
    {
        /// <summary>
        ///     Occures when the selection in the list has changed.
        /// </summary>
        event Action<IList> SelectionChangedEvent;
    }
}
namespace Torvoza.Galtenix.Revit.Systems.ViewModel
{
    using System;
    using System.Collections.Generic;
    using GaltenixSystem = global::Domain.System;

    using Autodesk.Revit.DB;

    /// <summary>
    /// Represents a part of the <see cref="MEPSystem"/> the user can select from.
    /// </summary>
    public interface ISystemContainer
    {
        /// <summary>
        /// A unique identifier for the MEPSystem
        /// </summary>
        string UniqueId { get; }
        /// <summary>
        /// Something the user will recognize as the identity of the system.
        /// This is his entry point for linking.
        /// </summary>
        string Label { get; }
        /// <summary>
        /// May be null.
        /// </summary>
        string Description { get; }
        /// <summary>
        /// Something we can use to group the systems.
        /// May be null.
        /// </summary>
        string GroupLabel { get; }

        /// <summary>
        /// The actual <see cref="MEPSystem"/> the user has selected.
        /// </summary>
        MEPSystem System { get; }

        /// <summary>
        /// `GaltenixSystem` is an alias for `global::Domain.System`, which keeps the database type
        /// apart from the `System` namespace; the method pairs this container's MEP system with
        /// that database system in a view model.
        /// </summary>
        LinkedSystemViewModel AsLinkedTo(GaltenixSystem systemInDb);
    }

    /// <summary>
    /// A delegate for handling the selection changed event on lists.
    /// </summary>
    /// <typeparam name="TListItem"></typeparam>
    /// <param name="selection"></param>
    public delegate void SelectionChangedDelegate<in TListItem>(IEnumerable<TListItem> selection) where TListItem : class;
}
namespace Torvoza.Galtenix.Revit.Updater
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ImportRooms;
    using Classes;
    using Autodesk.Revit.DB;
    using RevitServices;
    
    /// <summary>
    /// Declared without an access modifier, so it is internal to its assembly, as is
    /// `IFetchDatabaseItems`.
    /// </summary>
    interface IElementUpdater
    {
        /// <summary>
        /// Receives the ids of changed Revit elements together with the command data needed to
        /// reach the document they belong to.
        /// </summary>
        void HandleElementChanges(IRevitCommandData commandData, ICollection<ElementId> elementIds);
    }

    interface IFetchDatabaseItems
    {
        void FetchDbItem();
    }
}
namespace Torvoza.Galtenix.Revit.ViewModel
{
    using System.Collections.Generic;

    using Domain;
    
    using Torvoza.Galtenix.Revit.Linking;
    using Frontend.WPF.ViewModel;
    using AddIns;
    using Classes;
    using Infrastructure.ORM;
    using Frontend.Infrastructure.Commands;
    using Integration.Concepts;
    using Integration.Concepts.Model;

    /// <summary>
    /// `IsEnabled` has a setter, so list owners can turn an item on or off; `OnItemSelectedCommand`
    /// is what the list runs when the item is chosen.
    /// </summary>
    public interface IEquipmentListItem
    {
        bool IsEnabled{ get; set; }
        DelegateCommand OnItemSelectedCommand { get; }
    }

    public interface IListMethodsProvider
    {
        /// <summary>
        /// Places an occurrence row next to an existing row, `insertAfter`, with `relativePosition`
        /// as the offset from that anchor.
        /// </summary>
        void AddItemToList(ViewModelBase insertAfter, OccurrenceRowViewModel item, int relativePosition);

        void HideInnerItem(OccurrenceRowViewModel item);
    }

    /// <summary>
    /// Extends the read-only result with setters, so a builder fills one object from both sides and
    /// then hands it out as `IMergedEquipmentResult`.
    /// </summary>
    public interface IMergedEquipmentContainer : IMergedEquipmentResult
    {
        /// <summary>
        /// Two overloads feed the Revit side: one takes a set of placed instances, the other a
        /// single modelled type item.
        /// </summary>
        void SetRevitInfo(IEnumerable<ModelledInstance> instancesRead);
        void SetRevitInfo(ModelledItem modelledItem);
        /// <summary>
        /// Supplies the Galtenix side as the article and its planned occurrences.
        /// </summary>
        void SetGaltenixInfo(Article article, IEnumerable<IAmPlannedOccurrence> occurrences);
        /// <summary>
        /// A difference between gross and modelled counts, kept as `long`, so it can be negative.
        /// </summary>
        long DiffGrossModeledCount { get;}
    }

    /// <summary>
    /// The read-only view of a merged equipment entry: Revit type ids (all, and those in the
    /// current document), instances, the article and its aggregated room occurrences.
    /// </summary>
    public interface IMergedEquipmentResult
    {
        IEnumerable<ModelledItem> TypeIdsInCurrentDocument { get; }
        IEnumerable<ModelledItem> TypeIds { get; }
        IEnumerable<ModelledInstance> Instances { get; }
        Article Article { get; }
        Torvoza.Galtenix.Classes.AggregatedRoomArticleOccurrence Occurrences { get; }
    }

    public interface ISelectAttributeConfigurations
    {
        /// <summary>
        /// Write-only, so the implementer can keep its owner view model but callers cannot read it
        /// back.
        /// </summary>
        ViewModelBase OwnerViewModel { set; }
        /// <summary>
        /// Room and space configurations are exposed separately, matching the two values of
        /// `TargetSpatialElement`.
        /// </summary>
        IAttributeConfigurationExtended RoomAttributeConfiguration { get; }
        IAttributeConfigurationExtended SpaceAttributeConfiguration { get; }
    }

    public interface IRevitSyncFilterResultViewModel
    {
        /// <summary>
        /// Raised with no arguments when the result view model wants the dialog that hosts it
        /// closed.
        /// </summary>
        event global::System.Action ParentDialogCloseRequested;
    }

    /// <summary>
    /// Collects the list commands in one place so several equipment lists can bind to the same
    /// command instances.
    /// </summary>
    public interface ISharedListCommandsProvider
    {
        DelegateCommand LinkArticleCommand { get; }
        DelegateCommand SelectEquipmentCommand { get; }
        DelegateCommand PlaceEquipmentCommand { get; }
        DelegateCommand DeleteEquipmentCommand { get; }
        DelegateCommand LoadFamilyCommand { get; }
        DelegateCommand SaveFamilyCommand { get; }
        DelegateCommand OpenEquipmentListInGaltenixCommand { get; }
        DelegateCommand DeleteFromGaltenixCommand { get; }
        DelegateCommand UpdateGaltenixCommand { get; }
        DelegateCommand AddToGaltenixCommand { get; }
    }

}
namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Document = Autodesk.Revit.DB.Document;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using Autodesk.Revit.DB;

    using Desktop.Common.Registry;

    using Frontend.WPF.ViewModel;

    using Domain;
    using Domain.Services;

    using Desktop.Common.Images.Services;

    using AddIns;

    using Torvoza.Galtenix.Addins.Syncing;
    using Torvoza.Galtenix.Revit.Classes;
    using Torvoza.Galtenix.Revit.RevitServices;
    using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
    using Torvoza.Galtenix.Revit.Wrappers;

    using Infrastructure.Data;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.Syntax;

    using AddIns.Frontend.WPF;
    using AttributeConfigurationCategoryGroup = Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration.AttributeConfigurationCategoryGroup;
    using Integration.Concepts;
    using Integration.Concepts.Configurations;
    using Integration.Concepts.Model;

    /// <summary>
    /// Describes one kind of synchronisation between Galtenix objects and Revit spatial elements:
    /// its labels, the registry keys that store its filter, the search attributes, which
    /// configurations to show, and the steps for finding, matching, creating and syncing objects.
    /// </summary>
    public interface ISyncType
    {
        /// <summary>
        /// A pair of registry keys, one for the filter field and one for the filter value, so a
        /// filter chosen earlier can be restored.
        /// </summary>
        Registry.Key RegistryFilterFieldKey { get; }
        Registry.Key RegistryFilterValueKey { get; }
        string GaltenixObjectLabel { get; }
        string RevitObjectLabel { get; }
        string SyncLabel { get; }
        string SyncTypeLabel { get; }
        List<IAttributeDescriptor> SearchAttributes { get; }
        ShowConfigOptions AttributeSelectionOptions { get; }

        /// <summary>
        /// Returns success as a bool and puts a message in `returnMsg`; the out parameter must be
        /// assigned on every return path, whether or not the sync succeeded.
        /// </summary>
        bool SyncGaltenixAndRevit(
            SyncConfig config,
            IRevitCommandData data,
            IImageUploadServiceResolver imageServiceResolver,
            ISqlExecuter sqlExecuter,
            IAttributeConfigurationExtended attributeConfig,
            DbFilter galtenixFilter,
            IEnumerable<SpatialElement> revitobjects,
            out string returnMsg);

        /// <summary>
        /// Chooses the Revit objects by filter type, with the current UI selection available;
        /// `onlyPrimaryDesignOption` narrows the result to the primary design option.
        /// </summary>
        IEnumerable<SpatialElement> GetRevitObjects(
            RevitObjectFilter.RevitObjectFilterType selectionType,
            IRevitCommandData data,
            Autodesk.Revit.UI.Selection.Selection selection,
            bool onlyPrimaryDesignOption);

        /// <summary>
        /// With `allAttributes` set, attribute loading need not depend on
        /// `selectedAttributeConfiguration`.
        /// </summary>
        IEnumerable<IParametricItem> GetdPrisatraObjects(
            bool allAttributes,
            IAttributeConfigurationPersisted selectedAttributeConfiguration,
            DbFilter filter);

        IAttributeConfigurationExtended GetAttributeConfiguration(IRevitCommandData data);

        /// <summary>
        /// Gives the implementer the command data before its other methods are called.
        /// </summary>
        void Initialize(IRevitCommandData data);

        /// <summary>
        /// Creates the shared parameters that the configuration needs in the given document.
        /// </summary>
        void CreateSharedParameters(IAttributeConfigurationExtended config, Document doc);

        /// <summary>
        /// Creates a new spatial element in the given phase, since rooms and spaces in Revit belong
        /// to a phase.
        /// </summary>
        SpatialElement NewElement(Document doc, Phase phase);
        
        ViewModelBase GetSyncFilterResultViewModel(IAttributeConfigurationExtended currentConfig, IEnumerable<RevitSpatialElement> revitSpatialElements, DbFilter filter);

        /// <summary>
        /// Pairs Revit spatial elements with parametric items under the same filter and
        /// configuration that `SyncGaltenixAndRevit` takes, returning the pairing without
        /// performing the sync.
        /// </summary>
        SyncMatchResult<RevitSpatialElement, IParametricItem> SyncMatch(
            IAttributeConfigurationExtended attributeConfig,
            DbFilter galtenixFilter, 
            IEnumerable<SpatialElement> revitobjects, 
            IRevitCommandData data);
    }

    /// <summary>
    /// Each value carries a `Description` key that a UI can read through reflection to find its
    /// display text.
    /// </summary>
    public enum ShowModelGroupOption 
    	{
    		[Description("LANG_MODEL_GROUPS_SHOWALL")]
            ShowAll,
            [Description("LANG_MODEL_GROUPS_SHOWGROUPS")]
            ShowGroups,
            [Description("LANG_MODEL_GROUPS_SHOWINSTANCES")]
            ShowGroupedInstances
    	}  
}
namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using Infrastructure.Data;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.Syntax;

    using AddIns.Frontend.WPF;

    using Autodesk.Revit.DB;
    using Integration.Concepts.Configurations;
    using Integration.Concepts;
    using global::Domain;


    using Desktop.Common.Registry;

    using Frontend.WPF.ViewModel;
    using CategorySelection;
    using Addins.Syncing;

    using Torvoza.Galtenix.Revit.Classes;

    /// <summary>
    /// A group of attribute configurations that share one category configuration group, with the
    /// option the user has currently selected.
    /// </summary>
    public interface IAttributeConfigurationCategoryGroup
    {
        string Label { get; }

        /// <summary>
        /// Lets a UI tell the final group in a sequence apart, for example to leave out a trailing
        /// separator.
        /// </summary>
        bool IsLast { get; }

        IEnumerable<AttributeConfigurationSelectionOption> Options { get; }

        /// <summary>	The category group this instance is based upon. </summary>
        ICategoryConfigurationGroup CategoryConfigurationGroup { get; }
        AttributeConfigurationSelectionOption CurrentSelectionOption { get; set; }
        IIdentifierCollection CategoryIdentifiers { get; }

        /// <summary>
        /// Adds one persisted configuration to the group, so it appears among `Options`.
        /// </summary>
        void AddAttributeConfiguration(IAttributeConfigurationPersisted attributeConfiguration);
    }

    public interface IAttributeConfigurationGrouper
    {
        /// <summary>
        /// Turns a flat set of persisted configurations into category groups.
        /// </summary>
        IEnumerable<AttributeConfigurationCategoryGroup> CreateGroups(IEnumerable<IAttributeConfigurationPersisted> attributeConfigurations);
    }

    public interface IAttributeConfigurationSelectionOptionFactory
    {
        List<AttributeConfigurationSelectionOption> CreateFromConfigs(IEnumerable<IAttributeConfigurationPersisted> configs);
    }

    public interface IGetConfigAttributesToLoad
    {
        /// <summary>
        /// The overload with `Maybe&lt;SingleSyncAttributeConfigurationSelection&gt;` also takes
        /// the user's choice, which may be absent.
        /// </summary>
        IEnumerable<DbAttributeDefinition> GetConfigAttributes(IEnumerable<IAttributeConfigurationPersisted> configurations);

        IEnumerable<DbAttributeDefinition> GetConfigAttributes(IEnumerable<IAttributeConfigurationPersisted> configurations,
            Maybe<SingleSyncAttributeConfigurationSelection> userSelectedAttributeConfigurations);
    }

    /// <summary>
    /// `[Flags]` marks a bit mask; every base member is a distinct power of two, so members combine
    /// with `|`, for example rooms plus standard rooms is 1 | 2 = 3.
    /// </summary>
    [Flags]
    public enum ShowConfigOptions
    {
        None = 0,
        ShowRoomAttributeConfigs = 1,
        ShowStandardRoomAttributeConfigs = 2,
        ShowSpaceAttributeConfigs = 4,
        ShowStandardSpaceAttributeConfigs = 8,
        ShowArticleAttributeConfigs = 16,
        ShowAreaAttributeConfigs = 32,
        ShowOccurrenceAttributeConfigs = 64,
        ShowMechanicalSystemConfigs = 128,
        ShowElectricalSystemConfigs = 256,
        ShowPipingSystemConfigs = 512,
        /// <summary>
        /// 128 | 256 | 512 = 896; `HasFlag(ShowSystemsConfigs)` is true only when all three system
        /// bits are set.
        /// </summary>
        ShowSystemsConfigs = ShowMechanicalSystemConfigs | ShowElectricalSystemConfigs | ShowPipingSystemConfigs,
        /// <summary>
        /// 65535 sets the low sixteen bits, which covers every defined flag, the highest being 512.
        /// </summary>
        ShowAllAvailableConfigs = 65535,
        /// <summary>
        /// The names some callers use for the same options: a room template is a standard room,
        /// a unique room is a project room.
        /// </summary>
        ShowRoomTemplateAttributeConfigs = ShowStandardRoomAttributeConfigs,
        /// <summary>
        /// The aliases reuse existing values, so `Rooms`, `ShowUniqueRoomAttributeConfigs` and
        /// `ShowRoomAttributeConfigs` all equal 1 and compare as equal.
        /// </summary>
        ShowSpaceTemplateAttributeConfigs = ShowStandardSpaceAttributeConfigs,
        ShowUniqueRoomAttributeConfigs = ShowRoomAttributeConfigs,
        Rooms = ShowRoomAttributeConfigs,
        Spaces = ShowSpaceAttributeConfigs
    }
}
namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration.CategorySelection
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.Revit.DB;
    using Classes;
    using Integration.Concepts;

    /// <summary>
    /// Supplies every category on demand, so a provider can read them late rather than receive a
    /// fixed list.
    /// </summary>
    public delegate IEnumerable<CategoryRead> GetAllCategories();

    public interface IFamilyCategoriesProvider
    {
        /// <summary>
        /// One view model per family category, for binding to a category selection list.
        /// </summary>
        IEnumerable<FamilyCategoryViewModel> ViewModels { get; }
    }

    /// <summary>
    /// Both delegates return identifiers and differ only in their source: all configurations, or
    /// only the current group.
    /// </summary>
    public delegate IEnumerable<IIdentifier> GetAllConfigurationIdentifiers();
    public delegate IEnumerable<IIdentifier> GetCurrentGroupIdentifiers();
}
namespace Torvoza.Galtenix.Revit.Views
{
    ///<summary>The result of a Membox. </summary>
    public enum MemoryBoxResult
    {
        /// <summary>The corresponding box contained a Yes button that was clicked. </summary>
        Yes,
        /// <summary>The corresponding box contained a Yes To All button that was clicked. </summary>
        YesToAll,
        /// <summary>The corresponding box contained a No button that was clicked. </summary>
        No,
        /// <summary>The corresponding box contained a No To All button that was clicked. </summary>
        NoToAll,
        /// <summary>The corresponding box contained a Cancel button that was clicked. </summary>
        Cancel
    }
}
namespace Torvoza.Galtenix.Revit.Wrappers
{
    using Autodesk.Revit.UI;
    using Classes;

    /// <summary>
    /// Holds command data in a settable property, so a holder can receive or swap it after
    /// construction.
    /// </summary>
    public interface IRevitCommandDataWrapper
    {
        IRevitCommandData CommandData { get; set; }
    }
}
