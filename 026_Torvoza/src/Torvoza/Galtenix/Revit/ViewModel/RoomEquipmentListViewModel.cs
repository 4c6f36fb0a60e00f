/*
 * Drives the equipment list window for one Revit room or space. It follows the Revit selection,
 * finds the database room or room template linked to the selected spatial element, and merges the
 * planned occurrences from the database with the equipment modelled in Revit into list rows. The
 * constructor registers UpdateSelectedRoom as a repeating plugin task, and that task calls Init
 * whenever the first selected room or space differs from the one shown. RefreshCommand re-runs
 * Init for the stored element id. Init checks the configurations, resolves the room in
 * SetCurrentRoom and passes the data to MergeEquipmentList, whose rows call back into
 * DisableListItems and EnableListItems to enter and leave link mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.OccurrenceSync;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using AbstractRoom = Domain.AbstractRoom;
using Article = Domain.Article;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.ViewModel;

using AddIns;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;

using Desktop.Common.AttributeConfiguration;
using Desktop.Common.Files;
using Desktop.Common.Registry;

using Domain;
using Domain.Services;

using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Infrastructure.Preferences;
using Frontend.WPF.Services;
using Frontend.WPF.ViewModel;

using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

using Integration.Concepts;
using Integration.Concepts.AggregateOccurrences;
using Integration.Concepts.Configurations;

using Languages;

using ModelledItem = AddIns.ModelledItem;
using Room = Domain.Room;
using RoomTemplate = Domain.RoomTemplate;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Language = Languages.Language;
  public class RoomEquipmentListViewModel:EquipmentListViewModel<RoomEquipmentViewModel>,IListMethodsProvider,ISharedListCommandsProvider
  {
    /// <summary>
    /// Kept in a field so that the same delegate instance given to EnqueueTask can be given to
    /// DequeueTask when the window closes.
    /// </summary>
    private readonly Action<UIApplication> updater;
    private readonly PlannedArticleStorageProxyFactory plannedArticleStorageProxyFactory;
    /// <summary>
    /// Builds the database occurrence store for a configuration and a load filter. Init uses it
    /// with the current filter flags, and MergeEquipmentList builds one for each row it creates.
    /// </summary>
    private readonly Func<IAttributeConfiguration,LoadOccurrencesFilter,IStorageAnyOccurrence> getOccurrenceServiceProvider;
    private readonly Func<IAttributeConfiguration,IPlannedOccurrenceStorageInModel> getOccurrenceServiceProviderInModel;
    private readonly IItemPropertyMapper<FakeAggregateOccurrence> aggregateOccurrenceItemPropertyMapper;
    /// <summary>
    /// Called once for each row created in MergeEquipmentList, with the instance configuration, a
    /// merged configuration selector and the SplitBySystemMembership flag.
    /// </summary>
    private readonly Func<IAttributeConfiguration,ICanGetMergedCondigurationForCategory,bool,ICanMatchOccurrences<RevitInstance>> buildOccurrenceMatcher;
    /// <summary>
    /// True while a row is in a link operation. Set it only through IsInLinkMode so that the
    /// dependent commands query CanExecute again.
    /// </summary>
    private bool isInLinkMode;
    /// <summary>
    /// Records whether the active document was a family document at the last UpdateSelectedRoom
    /// call, so the list reset and command refresh happen only when this changes.
    /// </summary>
    private bool isInFamilyDocumentMode;
    private DelegateCommand onEscButtonPressed;
    private ViewModelBase selectedListItem;
    /// <summary>
    /// Null until SelectedItemFilter is first read, which then restores the value from the
    /// registry.
    /// </summary>
    private ItemFilter selectedItemFilter;

    public RoomEquipmentListViewModel(IRevitCommandData data,
                                      IAttributeConfigurationExtended articleAttributeConfiguration,
                                      IDefaultAttributeConfigurationProvider defaultAttributeConfigurationProvider,
                                      IOccurrenceCategoryAttributeConfigurationProvider categoryAttributeConfigurationProvider,
                                      IOccurrenceAttributeConfigurationRepository occurrenceAttributeConfigurationRepository,
                                      PlannedArticleStorageProxyFactory plannedArticleStorageProxyFactory,
                                      Func<IAttributeConfiguration,LoadOccurrencesFilter,IStorageAnyOccurrence> getOccurrenceServiceProvider,
                                      Func<IAttributeConfiguration,IPlannedOccurrenceStorageInModel> getOccurrenceServiceProviderInModel,
                                      Func<ICanGetMergedCondigurationForCategory,bool,IAddonOccurrenceSyncer<RevitInstance>> getOccurrenceSyncer,
                                      IInjectionFactory<IColumnBuilder<ClassificationEntry>> classificationEntryColumnBuilderFactory,
                                      IInjectionFactory<IColumnBuilder<Article>> articleColumnBuilderFactory,
                                      IInjectionFactory<IColumnBuilder> externalOnlyColumnBuilderFactory,
                                      IItemPropertyMapper<FakeAggregateOccurrence> aggregateOccurrenceItemPropertyMapper,
                                      Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory,
                                      Lazy<ICategorySelectionRegistryPersister> categorySelectionRegistryPersister,
                                      Lazy<IAttributeConfigurationFactory> attributeConfigurationFactory,
                                      IAttributeConfigurationGrouper attributeConfigurationGrouper,
                                      Lazy<IFilePersisterServiceFactory> filePersisterServiceFactory,
                                      IInjectionFactory<IItemCategoryAttributeConfigurationProvider> mergedConfigProvider,
                                      IInjectionFactory<ICategoryConfigurationGroupFactory> categoryConfigurationGroupFactory,
                                      IInjectionFactory<IDocumentCategoryCache> categoryCache,
                                      IMessageBoxService messageBoxService,
                                      IUserPreferenceService userPreferenceService,
                                      IDbItemBuilderFactory itemMapperBuilderFactory,
                                      Func<IAttributeConfiguration,ICanGetMergedCondigurationForCategory,bool,ICanMatchOccurrences<RevitInstance>> buildOccurrenceMatcher,
                                      IItemPropertyMapperFactory itemPropertyMapperFactory,
                                      IListExporter listExporter)
      :base(data,
            articleAttributeConfiguration,
            defaultAttributeConfigurationProvider,
            categoryAttributeConfigurationProvider,
            occurrenceAttributeConfigurationRepository,
            getOccurrenceServiceProvider,
            getOccurrenceServiceProviderInModel,
            getOccurrenceSyncer,
            classificationEntryColumnBuilderFactory,
            articleColumnBuilderFactory,
            externalOnlyColumnBuilderFactory,
            configEditorViewModelFactory,
            categorySelectionRegistryPersister,
            attributeConfigurationFactory,
            attributeConfigurationGrouper,
            filePersisterServiceFactory,
            mergedConfigProvider,
            categoryConfigurationGroupFactory,
            categoryCache,
            messageBoxService,
            userPreferenceService,
            itemMapperBuilderFactory,
            buildOccurrenceMatcher,
            itemPropertyMapperFactory,
            listExporter)
    {
      this.plannedArticleStorageProxyFactory = plannedArticleStorageProxyFactory;
      this.getOccurrenceServiceProvider = getOccurrenceServiceProvider;
      this.getOccurrenceServiceProviderInModel = getOccurrenceServiceProviderInModel;
      this.aggregateOccurrenceItemPropertyMapper = aggregateOccurrenceItemPropertyMapper;
      this.buildOccurrenceMatcher = buildOccurrenceMatcher;
      updater = UpdateSelectedRoom;

      // Closing the project closes this window. The handler is removed again in WindowCloseCommand
      // so the plugin's event no longer refers to a closed view model.
      GaltenixRevitPlugin.Plugin.CloseProject += OnCloseProject;

      WindowCloseCommand = new DelegateCommand(o =>
                                               {
                                                 // Stops the repeating selection watcher and drops
                                                 // any queued one-time tasks for this view model,
                                                 // such as a pending refresh.
                                                 GaltenixRevitPlugin.DequeueTask(updater);
                                                 GaltenixRevitPlugin.CancelAllOneTimeTasks(this);
                                                 GaltenixRevitPlugin.Plugin.CloseProject -= this.OnCloseProject;
                                               });

      // Bulk actions are blocked while a link operation runs or while a family document is active.
      // Both flags raise CanExecuteChanged for these commands when they change.
      ToggleOptionsCommand.AddCondition(o => ! IsInLinkMode && ! isInFamilyDocumentMode);
      UpdateAllGaltenixCommand.AddCondition(o => ! IsInLinkMode && ! isInFamilyDocumentMode);
      UpdateAllModelCommand.AddCondition(o => ! IsInLinkMode && ! isInFamilyDocumentMode);
      SyncAllDataCommand.AddCondition(o => ! IsInLinkMode && ! isInFamilyDocumentMode);
      // Starts the repeating task that follows the Revit selection, passing this view model along
      // with the stored updater.
      GaltenixRevitPlugin.EnqueueTask(updater,this);

      RefreshCommand = new RevitDelegateCommand(obj =>
                                                {
                                                  // Runs later through the plugin's task queue with a
                                                  // UIApplication. It reads the element again by its
                                                  // stored id in the active document instead of
                                                  // keeping a SpatialElement reference.
                                                  GaltenixRevitPlugin.EnqueueOneTimeTask(o =>
                                                                                       {
                                                                                         SpatialElement currentRoom = null;
                                                                                         var currentCommandData = new RevitIdlingCommandData(o.ActiveUIDocument.Document);
                                                                                         if(CurrentRevitRoomId != null)
                                                                                         {
                                                                                           // GetElement returns null when the id no longer
                                                                                           // exists in the document. The as-cast also turns a
                                                                                           // non-spatial element into null.
                                                                                           currentRoom = currentCommandData.Document.GetElement(new ElementId(CurrentRevitRoomId.Value)) as SpatialElement;
                                                                                         }
                                                                                         if(currentRoom != null)
                                                                                         {
                                                                                           Init(currentCommandData,currentRoom);
                                                                                         }
                                                                                         else
                                                                                         {
                                                                                           // The stored room is gone, so the list and id are
                                                                                           // reset and the title falls back to the prompt to
                                                                                           // select a room.
                                                                                           Equipment.Clear();
                                                                                           CurrentRevitRoomId = null;
                                                                                           OnPropertyChanged(nameof(WindowTitle));
                                                                                         }
                                                                                       },this,Language.GetLang("LANG_READING"),false);
                                                },
                                                o => CurrentRevitRoomId != null && ! IsInLinkMode);


      // Offers every item filter. The selected filter is restored lazily in SelectedItemFilter.
      ItemFilters = EquipmentListViewModel.ItemFilter.All;

      // Raised once after the extra conditions were added, so bound buttons show the initial
      // state.
      UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
      UpdateAllModelCommand.RaiseCanExecuteChanged();
      SyncAllDataCommand.RaiseCanExecuteChanged();
    }

    public ViewModelBase Selected
    {
      get
      {
        return selectedListItem;
      }
      set
      {
        selectedListItem = value;
        OnPropertyChanged(nameof(Selected));
        // Only an IEquipmentListItem runs its own selection command. Other view models and null
        // are just stored and announced.
        var itemSelectable = selectedListItem as IEquipmentListItem;
        if(itemSelectable != null)
        {
          itemSelectable.OnItemSelectedCommand.Execute(null);
        }
      }
    }

    public Room CurrentUniqueRoom { get; private set; }
    public RoomTemplate CurrentStandardRoom { get; private set; }
    public int? CurrentRevitRoomId { get; private set; }
    public override bool ShowFilterInOptions
    {
      get
      {
        return true;
      }
    }

    public string WindowTitle
    {
      get
      {
        string result;
        // The cases are checked in order: no element selected, element not linked to any database
        // room, linked unique room, linked room template. Example: a unique room with function
        // number 1.02, number 115 and name Lab gives the label followed by ": 1.02 / 115 - Lab".
        // Without a number, the slash and number are left out.
        if(CurrentRevitRoomId == null)
        {
          result = Language.GetLang("LANG_PLEASE_SELECT_ROOM_OR_SPACE");
        }
        else if(CurrentUniqueRoom == null && CurrentStandardRoom == null)
        {
          result = Language.GetLang("LANG_SELECTED_ROOM_OR_SPACE_IS_NOT_LINKED_TO_GALTENIX");
        }
        else if(CurrentUniqueRoom != null)
        {
          string roomString = Language.GetLang("LANG_EQUIPMENT_IN_ROOM");
          if(!String.IsNullOrEmpty(CurrentUniqueRoom.Number))
          {
            result = "{0}: {1} / {2} - {3}".FormatWith(roomString,CurrentUniqueRoom.RoomFunctionNumber,CurrentUniqueRoom.Number,CurrentUniqueRoom.Name);
          }
          else
          {
            result = "{0}: {1} - {2} ".FormatWith(roomString,CurrentUniqueRoom.RoomFunctionNumber,CurrentUniqueRoom.Name);
          }
        }
        else
        {
          // The template case uses a localized format string that takes the function number and
          // the name as its two arguments.
          result = Language.GetLang("LANG_ROOM_TEMPLATE_EQUIPMENT_LIST").FormatWith(CurrentStandardRoom.RoomFunctionNumber,CurrentStandardRoom.Name);
        }
        return result;
      }
    }

    public DelegateCommand OnEscButtonPressed
    {
      get
      {
        // Created on first access. Escape only acts during a link operation, where it re-enables
        // all items and lets every room row finish its pending link.
        return onEscButtonPressed ?? ( onEscButtonPressed = new DelegateCommand(o =>
                                                                                {
                                                                                  if(IsInLinkMode)
                                                                                  {
                                                                                    EnableListItems();
                                                                                    Equipment.OfType<RoomEquipmentViewModel>().ForEach(g => g.FinishLinkOperation());
                                                                                  }
                                                                                }) );
      }
    }

    public override ItemFilter SelectedItemFilter
    {
      get
      {
        // On first read, the filter whose Type name matches the string saved in the registry is
        // chosen; if none matches, the entry of type All is used. The assignment goes through the
        // setter, so the value is saved again and the view filter is installed.
        return selectedItemFilter ?? ( SelectedItemFilter = ItemFilters.FirstOrDefault(x => String.Equals(x.Type.ToString(),Registry.ReadString(Registry.Key.RoomEquipmentItemFilter))) ?? ItemFilter.All.First(x => x.Type == ItemFilter.Types.All) );
      }
      set
      {
        selectedItemFilter = value;
        // Persists the choice so the next opening of the window starts with the same filter.
        Registry.WriteString(Registry.Key.RoomEquipmentItemFilter,value.Type.ToString());

        var view = CollectionViewSource.GetDefaultView(Equipment);
        // A main row is hidden when the selected filter does not show it.
        var excludeMainItem = new Func<EquipmentViewModel,bool>(main => !selectedItemFilter.Show(main));
        // A sub row is hidden when any room row that lists it in InnerItems is hidden by the
        // filter, so expanded child rows disappear together with their parent.
        var excludeSubItem = new Func<OccurrenceRowViewModel,bool>(sub => Equipment.OfType<RoomEquipmentViewModel>().Any(main => ( main.InnerItems.Any(x => sub.Equals(x)) ) && !selectedItemFilter.Show(main)));

        // Objects of neither type always pass. The filter is set on the default view of Equipment,
        // which all bindings to that collection share.
        view.Filter = o => ( !( o is EquipmentViewModel ) || !excludeMainItem((EquipmentViewModel)o) ) && ( !( o is OccurrenceRowViewModel ) || !excludeSubItem((OccurrenceRowViewModel)o) );

        Notify(()=>SelectedItemFilter);
      }
    }

    protected bool IsInLinkMode
    {
      get
      {
        return isInLinkMode;
      }
      set
      {
        // Every command whose CanExecute reads this flag is refreshed, including RefreshCommand.
        isInLinkMode = value;
        ToggleOptionsCommand.RaiseCanExecuteChanged();
        UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
        UpdateAllModelCommand.RaiseCanExecuteChanged();
        SyncAllDataCommand.RaiseCanExecuteChanged();
        RefreshCommand.RaiseCanExecuteChanged();        
      }
    }

    public void AddItemToList(ViewModelBase insertAfter,OccurrenceRowViewModel item,int relativePosition = 0)
    {
      // The position is right after insertAfter, or the end of the list when insertAfter is
      // absent, then shifted by relativePosition. Example: insertAfter at index 3 with
      // relativePosition 1 inserts at 5; with insertAfter missing and 10 entries, the item goes to
      // 10 plus relativePosition.
      int index = Equipment.Contains(insertAfter) ? Equipment.IndexOf(insertAfter) + 1 : Equipment.Count;
      Equipment.Insert(index + relativePosition,item);
    }

    public void HideInnerItem(OccurrenceRowViewModel item)
    {
      // Removes only when present, so hiding a row that is already out of the list does nothing.
      if(Equipment.Contains(item))
      {
        Equipment.Remove(item);
      }
    }

    private bool SetCurrentRoom(SpatialElement room)
    {      
      // Reset first so that a failed lookup leaves no room from the previous selection behind.
      CurrentUniqueRoom = null;
      CurrentStandardRoom = null;

      var loadedRoom = new RevitSpatialElement(room);

      // Looks for a unique room linked to the element through the unique room configuration. A
      // room template is searched only when none is found, so a unique room link takes precedence.
      CurrentUniqueRoom = new GetLinkedDbItem<RevitSpatialElement,Room>(UniqueRoomAttributeConfiguration,ProjectBase.CurrentInstance.RoomBuilder).GetLinkedItem(loadedRoom);
      if(CurrentUniqueRoom == null)
      {
        // Templates are resolved with a builder made here from a new SQL executor for the current
        // project instance.
        CurrentStandardRoom = new GetLinkedDbItem<RevitSpatialElement,RoomTemplate>(StandardRoomAttributeConfiguration,new DbItemBuilderFactory(new SqlExecuter(),ProjectBase.CurrentInstance,DbItemMapperFactory.Instance).Get<RoomTemplate>()).GetLinkedItem(loadedRoom);;
      }

      OnPropertyChanged(nameof(WindowTitle));

      // True when the element is linked to either a unique room or a template.
      return CurrentUniqueRoom != null || CurrentStandardRoom != null;
    }

    public void Init(IRevitCommandData data,SpatialElement room)
    {
      if(data == null)
      {
        // The arguments are checked before any state changes.
        throw new ArgumentNullException("data");
      }
      if(room == null)
      {
        throw new ArgumentNullException("room");
      }

      // The id and list are cleared first, so every early return below leaves an empty list. The
      // id is set again only after the family-document check.
      CurrentRevitRoomId = null;
      Equipment.Clear();

      if(data.Document.IsFamilyDocument)
      {
        TaskDialog.Show(Language.GetLang("LANG_ABORT"),Language.GetLang("LANG_THIS_COMMAND_IS_NOT_VALID_IN_A_FAMILY_DOCUMENT"));
        return;
      }

      // From here on, the title refers to a selected element even if later checks fail. It reports
      // the element as not linked until SetCurrentRoom finds a room.
      CurrentRevitRoomId = room.Id.IntegerValue;
      CurrentUniqueRoom = null;
      CurrentStandardRoom = null;
      OnPropertyChanged(nameof(WindowTitle));

      // Loads the room and space configurations that are not yet set.
      if(!SetRoomConfigurations(data,room))
      {
        return;
      }

      // Room configurations
      if(UniqueRoomAttributeConfiguration == null || StandardRoomAttributeConfiguration == null)
      {
        return;
      }

      // A room configuration without an external key attribute cannot find the linked room, so the
      // dialog names the configuration affected.
      if(UniqueRoomAttributeConfiguration.ExternalAttributeKeyDefinition == null)
      {
        TaskDialog.Show(Language.GetLang("LANG_INVALID_ROOM_CONFIGURATION"),Language.GetLang("LANG_KEY_ATTRIBUTE_TO_FIND_ROOMS_DOES_NOT_EXIST_VARIABLE").FormatWith(UniqueRoomAttributeConfiguration.Name));
        return;
      }
      if(StandardRoomAttributeConfiguration.ExternalAttributeKeyDefinition == null)
      {
        TaskDialog.Show(Language.GetLang("LANG_INVALID_ROOM_TEMPLATE_CONFIGURATION"),Language.GetLang("LANG_KEY_ATTRIBUTE_TO_FIND_TEMPLATES_DOES_NOT_EXIST").FormatWith(StandardRoomAttributeConfiguration.Name));
        return;
      }

      // Equipment configuration

      if(ArticleAttributeConfiguration == null)
      {
        MessageBox.Show(Language.GetLang("LANG_INVALID_ARTICLE_CONFIGURATION_IS_SELECTED"),Language.GetLang("LANG_ERROR"),MessageBoxButton.OK,MessageBoxImage.Error);
        return;
      }
      var instanceAttributeConfiguration = InstanceAttributeConfiguration;
      if(instanceAttributeConfiguration == null)
      {
        MessageBox.Show(Language.GetLang("LANG_INVALID_INSTANCES_CONFIGURATION_INSTRUCTION"),Language.GetLang("LANG_ERROR"),MessageBoxButton.OK,MessageBoxImage.Error);
        return;
      }

      // When the article configuration has no external key yet, the type shared parameters are
      // created in the room's document before loading.
      if(ArticleAttributeConfiguration.ExternalAttributeKeyDefinition == null)
      {
        ArticleAttributeConfiguration.CreateTypeSharedParameters(null,room.Document);
      }

      // Get the room
      if(!SetCurrentRoom(room))
      {
        ProgressText = string.Empty;
        return;
      }

      // Pairs the database room, with the unique room taking precedence, with the Revit element.
      // Only its two parts are passed on to MergeEquipmentList.
      var linkedItem = new LinkedItemBase<RevitSpatialElement,AbstractRoom>
                         {
                           GaltenixItem = (AbstractRoom) CurrentUniqueRoom ?? CurrentStandardRoom,
                           ExternalElement = new RevitSpatialElement(room),
                           State = LinkedItemStates.None
                         };

      ProgressText = Language.GetLang("LANG_READING");

      // get planned equipment
      LoadOccurrencesFilter loadOccurrencesFilter = ( ( HideNotToBeModeled ? LoadOccurrencesFilter.HideNotToBeModeled : LoadOccurrencesFilter.All ) | ( HideSubFFE ? LoadOccurrencesFilter.HideSubFFE : LoadOccurrencesFilter.All ) );

      IAttributeConfigurationExtended configurationToUse = GetConfigurationToUse(data);

      // Occurrences are loaded with the combined filter flags and materialized with ToList, so the
      // emptiness check and the merge read the same results.
      IEnumerable<IAmPlannedOccurrence> occurrences = getOccurrenceServiceProvider(configurationToUse,loadOccurrencesFilter).FetchFromDb(CurrentUniqueRoom ?? (AbstractRoom) CurrentStandardRoom).ToList();

      // A null result marks a room that is not enclosed, which is reported apart from a room that
      // has no equipment.
      IEnumerable<RevitEquipmentListEntry> revitEquipment = GetRevitEquipment(room,data);
      if(revitEquipment == null)
      {
        TaskDialog.Show(Language.GetLang("LANG_UNENCLOSED_ROOM_TITLE"),Language.GetLang("LANG_UNENCLOSED_ROOM_INSTRUCTION"));
        ProgressText = string.Empty;
        return;
      }


      // is there planned or modeled equipment?
      if(!revitEquipment.Any() && !occurrences.Any())
      {
        // With neither planned nor modelled equipment, the list stays empty and no message is
        // shown.
        ProgressText = string.Empty;
        return;
      }

      // Articles are looked up for both the modelled and the planned equipment before merging.
      IEnumerable<Article> articles = GetGaltenixArticles(revitEquipment,occurrences);
      MergeEquipmentList(data,revitEquipment,occurrences,articles,linkedItem.GaltenixItem,linkedItem.ExternalElement.RevitElement);

      UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
      UpdateAllModelCommand.RaiseCanExecuteChanged();
      SyncAllDataCommand.RaiseCanExecuteChanged();

      ProgressText = string.Empty;

      RefreshCommand.RaiseCanExecuteChanged();
    }

    public void UpdateSelectedRoom(UIApplication app)
    {
      // Nothing to do while no document is open in the UI.
      if(app.ActiveUIDocument == null)
      {
        return;
      }

      // Entering a family document empties the list and disables the bulk commands. The flag makes
      // this happen once per switch, not on every call.
      if (!isInFamilyDocumentMode && app.ActiveUIDocument.Document.IsFamilyDocument)
      {
        Equipment.Clear();
        CurrentRevitRoomId = null;
        OnPropertyChanged(nameof(WindowTitle));
        isInFamilyDocumentMode = true;
        SyncAllDataCommand.RaiseCanExecuteChanged();
        UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
        UpdateAllModelCommand.RaiseCanExecuteChanged();
        ToggleOptionsCommand.RaiseCanExecuteChanged();
      }
      else if (isInFamilyDocumentMode && !app.ActiveUIDocument.Document.IsFamilyDocument)
      {
        // Leaving the family document only re-enables the commands. The list fills again once a
        // room is selected.
        isInFamilyDocumentMode = false;
        SyncAllDataCommand.RaiseCanExecuteChanged();
        UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
        UpdateAllModelCommand.RaiseCanExecuteChanged();
        ToggleOptionsCommand.RaiseCanExecuteChanged();
      }

      // Only the first selected spatial element counts. Selecting the room already shown, or
      // selecting no room or space, keeps the current list.
      var currentSelectionRoom = RevitUtils.GetSelectedObjects(app.ActiveUIDocument).OfType<SpatialElement>().FirstOrDefault();
      if(currentSelectionRoom != null && currentSelectionRoom.Id.IntegerValue != CurrentRevitRoomId)
      {
        Init(new RevitIdlingCommandData(app.ActiveUIDocument.Document),currentSelectionRoom);
      }
    }

    private bool SetRoomConfigurations(IRevitCommandData data,SpatialElement room)
    {
      // Each configuration is loaded only while it is unset, so the element type, Space or Room,
      // seen at the first call decides it for later calls.
      if(UniqueRoomAttributeConfiguration == null)
      {
        UniqueRoomAttributeConfiguration = room is Space ? GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data) : GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);

        OnPropertyChanged(nameof(UniqueRoomAttributeConfiguration));
      }

      if(StandardRoomAttributeConfiguration == null)
      {
        StandardRoomAttributeConfiguration = room is Space ? GaltenixRevitPlugin.Plugin.GetCurrentSpaceStandardRoomAttributeConfiguration(data) : GaltenixRevitPlugin.Plugin.GetCurrentStandardRoomAttributeConfiguration(data);

        OnPropertyChanged(nameof(StandardRoomAttributeConfiguration));
      }

      return true;
    }

    /// <summary>
    /// Starts a link operation. The selection is cleared, the given rows become link targets and
    /// every other list item is disabled.
    /// </summary>
    protected void DisableListItems(IEnumerable<OccurrenceRowMatchedViewModel> toBeDisabledItems)
    {
      Selected = null;
      // Materialized once because the sequence is enumerated twice below.
      IList<OccurrenceRowMatchedViewModel> allowed = toBeDisabledItems as IList<OccurrenceRowMatchedViewModel> ?? toBeDisabledItems.ToList();

      allowed.ForEach(i => i.EnableLinking());

      // Except compares by the items' equality, so a target that is also in Equipment stays
      // enabled.
      Equipment.OfType<IEquipmentListItem>().Except(allowed).ForEach(i => i.IsEnabled = false);

      IsInLinkMode = true;
    }

    protected void EnableListItems()
    {
      // Ends link mode by enabling every item, including ones that were never disabled.
      Equipment.OfType<IEquipmentListItem>().ForEach(i => i.IsEnabled = true);

      IsInLinkMode = false;
    }

    public override void RemoveItemFromEquipmentList(ViewModelBase item)
    {
      // The cast throws InvalidCastException for anything other than a RoomEquipmentViewModel.
      var eq = (RoomEquipmentViewModel)item;

      // Expanded child rows are separate entries in Equipment, so they are removed together with
      // the parent.
      if(eq.IsExpanded)
      {
        eq.InnerItems.ForEach(HideInnerItem);
      }

      Equipment.Remove(item);
    }

    protected override StorageArticle PlannedArticleStorage
    {
      get
      {
        // A new storage proxy is built on each read from the current article configuration and the
        // responsibility disciplines stored in the registry.
        var projectCategoryAttributes = ArticleAttributeConfiguration.AllGaltenixDbAttributes;
        var responsibilityAndAdditionalDisciplines = Registry.ReadStringArray(RegKeyArticleResponsibility);
        return plannedArticleStorageProxyFactory.Create(ArticleAttributeConfiguration.GaltenixAttributeKeyDefinition,projectCategoryAttributes,responsibilityAndAdditionalDisciplines);
      }
    }

    protected void MergeEquipmentList(IRevitCommandData data,IEnumerable<RevitEquipmentListEntry> revitEquipment,IEnumerable<IAmPlannedOccurrence> occurrences,IEnumerable<Article> articles,AbstractRoom room,SpatialElement revitRoom)
    {
      // save room equipment in the status it was read originally
      var modelRoomRead = RoomRead.Preserve(revitRoom);

      // Model access follows LookForFamiliesInLinkedModels, and the type info provider built on it
      // supplies each row's key values and preview images.
      var modelProxy = ModelProxy.Create(data,LookForFamiliesInLinkedModels);
      var typeInfoProvider = new TypeInfoProvider(modelProxy,ArticleAttributeConfiguration);

      // The factory runs for each row the merger creates. Each row gets its own matcher and
      // occurrence stores, built from the configuration current at that moment. Its callbacks
      // connect link operations, removal of an emptied row and context menu refresh back to this
      // list.
      var merger = new MergeEquipment(() =>
                                      {
                                        var equipmentMatcher = buildOccurrenceMatcher(InstanceAttributeConfiguration,BuildMergedConfigurationSelector(data),SplitBySystemMembership);
                                        return new RoomEquipmentViewModel(this,
                                                                          room,
                                                                          modelRoomRead,
                                                                          typeInfoProvider.GetKeyValue,
                                                                          typeInfoProvider.GetPreviewImage,
                                                                          equipmentMatcher,
                                                                          getOccurrenceServiceProvider(InstanceAttributeConfiguration,LoadOccurrencesFilter),
                                                                          getOccurrenceServiceProviderInModel(InstanceAttributeConfiguration),
                                                                          aggregateOccurrenceItemPropertyMapper,
                                                                          GetFamilyFileManager()
                                                                         )
                                               {
                                                 OnLinkOperationInitialized = DisableListItems,
                                                 OnLinkOperationCompleted = EnableListItems,
                                                 OnNoMoreInnerItems = row => RemoveItemFromEquipmentList(row),
                                                 Updated = row => RefreshContextMenu()
                                               };
                                      },ArticleAttributeConfiguration,RegKeyArticleResponsibility,typeInfoProvider);


      // Combines modelled equipment, planned occurrences and articles into rows built by the
      // factory above.
      var m = merger.GetMergedEquipment(data,revitEquipment,occurrences,articles);


      // Rows are ordered by link status and then by article label before AddRangeUnique adds them
      // to the list.
      Equipment.AddRangeUnique(m.OfType<RoomEquipmentViewModel>().OrderBy(e => e.LinkSortStatus).ThenBy(e => e.GaltenixArticleLable));

      // Rows whose total model count differs from the count in the current model get their toggle
      // button disabled.
      foreach(RoomEquipmentViewModel equipment in Equipment.OfType<RoomEquipmentViewModel>().Where(e => e.ModelCountTotal != e.ModelCountCurrentModel))
      {        
        equipment.IsToogleButtonEnabled = false;
      }
    }

    /// <summary>
    /// The explicit interface members return the base class commands unchanged.
    /// </summary>
    DelegateCommand ISharedListCommandsProvider.SelectEquipmentCommand
    {
      get
      {
        return SelectEquipmentCommand;
      }
    }

    DelegateCommand ISharedListCommandsProvider.OpenEquipmentListInGaltenixCommand
    {
      get
      {
        return OpenEquipmentListInGaltenixCommand;
      }
    }

    DelegateCommand ISharedListCommandsProvider.DeleteFromGaltenixCommand
    {
      get
      {
        return DeleteFromGaltenixCommand;
      }
    }

    DelegateCommand ISharedListCommandsProvider.AddToGaltenixCommand
    {
      get
      {
        return AddToGaltenixCommand;
      }
    }

    /// <summary>
    /// Closes the window when the plugin raises CloseProject.
    /// </summary>
    private void OnCloseProject(object sender,EventArgs args)
    {
      Close();
    }
  }
}
