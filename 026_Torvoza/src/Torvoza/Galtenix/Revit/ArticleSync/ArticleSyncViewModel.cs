/*
 * Runs a Revit add-in dialog that links Revit element types (family symbols and materials) to
 * database articles and copies data between each linked pair. LoadData runs on a worker thread: it
 * retrieves the multi-configuration state and queries the articles flagged ToBeModeled.
 * LoadDataUpdateUi then runs on the UI thread, matches those articles against the document's
 * element types and rebuilds three bound lists: linked pairs, unlinked Revit types and unlinked
 * articles. The commands change links by writing key data inside Revit transactions, sync data
 * through RevitElementTypeSyncManager, create articles from selected types or load family files
 * for selected articles, and can upload or download family files and images. Most commands need
 * linker, matcher, multiConfigState and syncResult, which are first assigned by a completed load,
 * so the Loaded command has to run first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using Autodesk.Revit.DB;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.Integration.Commands;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Read;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.SearchColumns;
using Infrastructure.Syntax;
using Desktop.Common;
using Desktop.Common.AttributeConfiguration;
using Desktop.Common.Classification;
using Desktop.Common.Sync;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;
using Integration.Desktop;
using Frontend.WPF.Dialogs;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.Multithreading;
using Infrastructure.Preferences;
using Frontend.Controls.WPF;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.Lists;
using Frontend.WPF.Services;
using Frontend.WPF.Utils;
using Frontend.WPF.ViewModel;
using Languages;
using Ninject;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Action = System.Action;
using ArticleFile = Domain.ArticleFile;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Torvoza.Galtenix.Revit.FamilyManagment;
using Torvoza.Galtenix.Revit.FamilyManagment.Materials;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.ViewModel;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.Revit.Updater;
using AddIns.Revit.Import.Instances;
using AddIns.Revit.Import.Instances.ContextItem;
using Domain;
using Infrastructure.ORM.Property;
using Torvoza.Galtenix.Revit.Wrappers;

namespace Torvoza.Galtenix.Revit.ArticleSync
{
    using ElementType = Autodesk.Revit.DB.ElementType;
    using IExternalAttributeDefinition = Integration.Concepts.IExternalAttributeDefinition;
    using Language = Languages.Language;
    using ArticleLevel = Domain.ArticleLevel;
    using Container = Frontend.Infrastructure.DI.Container;
  public sealed partial class ArticleSyncViewModel : ViewModelBase, IDisposable
  {
    /// <summary>
    /// Holds the active Revit document; every transaction in this class is opened on data.Document.
    /// </summary>
    private readonly IRevitCommandData data;
    /// <summary>
    /// Categories whose element types are gathered on each load. OpenCategoryDialog replaces the
    /// list and passes it on to externalManager.
    /// </summary>
    private IList<Category> categories;
    /// <summary>
    /// Categories that already got their instance shared parameters from
    /// EnsureSharedParametesAreCreated, so each category is handled only once until Dispose clears
    /// the list.
    /// </summary>
    private readonly IList<Category> categoryInstanceParametersCreated = new List<Category>();
    /// <summary>
    /// Same as the list above, for type shared parameters.
    /// </summary>
    private readonly IList<Category> categoryTypeParametersCreated = new List<Category>();
    private readonly IDocumentCategoryCache categoryCache;
    /// <summary>
    /// Provides the external attribute definitions. AutoLink and UnLinkArticle read them, and
    /// LoadData passes the manager to the multi-config provider.
    /// </summary>
    private readonly RevitExternalArticleAttributeManager externalManager;
    private readonly MultiConfigStateProvider multiConfigStateProvider;
    private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
    private readonly IListExporter listExporter;
    /// <summary>
    /// Its token is passed to the load task and to the UI continuation. Dispose cancels it, so a
    /// load still pending does not update a closed window.
    /// </summary>
    private readonly CancellationTokenSource canceller;
    private readonly IColumnBuilder<Domain.Article> articleColumnBuilder;
    private readonly IColumnBuilder<Domain.ClassificationEntry> classificationEntryColumnBuilder;
    /// <summary>
    /// Lock objects handed to BindingOperations.EnableCollectionSynchronization, one per bound
    /// collection.
    /// </summary>
    private readonly object linkedArticlesLock = new object();
    private readonly object symbolsLock = new object();
    private readonly object articlesLock = new object();
    private readonly Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<ClassificationEntry>> classificationEntryColumnBuilderFactory;
    private readonly Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<Domain.Article>> articleColumnBuilderFactory;
    private readonly Frontend.Infrastructure.IInjectionFactory<IColumnBuilder> statusExternalOnlyColumnBuilderFactory;
    private readonly Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory;
    /// <summary>
    /// Rebuilt on every UI update from attributeConfigurationForMatching. SyncAction and
    /// ReplaceMaterials also use it to pair articles with newly imported elements.
    /// </summary>
    private Matcher<RevitElementType, Domain.Article> matcher;
    private IAttributeConfigurationExtended attributeConfigurationForMatching;
    /// <summary>
    /// The document's element types from the last load, wrapped as RevitElementType; passed to the
    /// link-status dialog.
    /// </summary>
    private IList<RevitElementType> externalElements;
    /// <summary>
    /// Writes the link key between an article and an element. It is null until the first
    /// LoadDataUpdateUi.
    /// </summary>
    private ICanWriteKeyData<Domain.Article> linker;
    private bool isLoading;
    private ObservableCollection<Domain.Article> articles;
    private ObservableCollection<FamilySymbolViewModel> symbols;
    private ObservableCollection<Domain.Article> selectedArticles;
    private ObservableCollection<LinkedItemBase<RevitElementType, Domain.Article>> linkedArticles;
    private FamilySymbolViewModel selectedFamilySymbol;
    private string articleFilter;
    private string familySymbolsFilter;
    /// <summary>
    /// Result of the last match. It feeds ShowDuplicatedWarning and the duplicate sets passed to
    /// WriteKeyData.
    /// </summary>
    private SyncMatchResult<RevitElementType, Domain.Article> syncResult;
    /// <summary>
    /// Starts as Nothing and is passed unchanged to the multi-config provider on each load.
    /// </summary>
    private Maybe<SingleSyncAttributeConfigurationSelection> userSelectedAttributeConfigurations = Maybe<SingleSyncAttributeConfigurationSelection>.Nothing;
    /// <summary>
    /// Backing field for ExporterOptions. SyncAll and SyncSelected read it directly, which works
    /// because ShowConfiguration has already created it through ExporterOptions before their
    /// actions run.
    /// </summary>
    private SyncOptions syncOptions;
    /// <summary>
    /// Assigned by LoadData on the worker thread. It supplies the merged configuration for each
    /// element and the set of attributes to load.
    /// </summary>
    private MultiConfigState multiConfigState;
    /// <summary>
    /// Assigned in GetArticles and used as the grouping key of the article view.
    /// </summary>
    private AttributeDefinition mainLevelDef;
    private readonly IMessageBoxService messageBoxService;
    private readonly IUserPreferenceService userPreferenceService;
    private readonly IDbItemBuilderFactory itemMapperBuilderFactory;

    public ArticleSyncViewModel(IRevitCommandData data,
      IDocumentCategoryCache categoryCache,
      IAttributeConfigurationExtended articleAttributeConfigurationForMatching,
      Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<ClassificationEntry>> classificationEntryColumnBuilderFactory,
      Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<Domain.Article>> articleColumnBuilderFactory,
      Frontend.Infrastructure.IInjectionFactory<IColumnBuilder> statusExternalOnlyColumnBuilderFactory,
      Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory,
      IUserPreferenceService userPreferenceService,
      IDbItemBuilderFactory itemMapperBuilderFactory,
      MultiConfigStateProvider multiConfigStateProvider,
      IItemPropertyMapperFactory itemPropertyMapperFactory,
      IMessageBoxService messageBoxService,
      IListExporter listExporter)
    {
      this.messageBoxService = messageBoxService;
      this.data = data;
      this.categoryCache = categoryCache;
      // These instances are the ones bound before the first load finishes.
      symbols = new ObservableCollection<FamilySymbolViewModel>();
      articles = new ObservableCollection<Domain.Article>();
      linkedArticles = new ObservableCollection<LinkedItemBase<RevitElementType, Domain.Article>>();
      // Registers each collection with its lock so WPF views can take changes made off the UI
      // thread.
      BindingOperations.EnableCollectionSynchronization(linkedArticles, linkedArticlesLock);
      BindingOperations.EnableCollectionSynchronization(symbols, symbolsLock);
      BindingOperations.EnableCollectionSynchronization(articles, articlesLock);
      CreateLinkedArticle = new DelegateCommand(LinkArticle, CanLinkArticleExecute);
      CloseCommand = new DelegateCommand(o => Close());
      UnLinkCommand = new DelegateCommand(UnLinkArticle, CanUnLinkArticle);
      SyncAllCommand = new DelegateCommand(SyncAll, CanSyncAll);
      SyncSelectedCommand = new DelegateCommand(StartSyncSelected, CanSyncSelected);
      AutoLinkCommand = new DelegateCommand(AutoLink);
      LoadedCommand = new DelegateCommand(Loaded);
      CategoriesCommand = new DelegateCommand(OpenCategoryDialog);
      SelectAttributeConfigurationCommand = new DelegateCommand(SelectAttributeConfiguration);
      // Creating articles in the database is only enabled for users whose equipment rights are
      // Full.
      CreateArticleInGaltenixCommand = new DelegateCommand(CreateArticleInGaltenix, p => ProjectBase.CurrentInstance.CurrentUser.EquipmentRights== PermissionLevel.Full);
      CreateArticleInRevitCommand = new DelegateCommand(CreateArticleInRevit, CanCreateArticleInRevit);
      // Reloads synchronously on the UI thread behind a wait cursor, unlike the other reload
      // paths.
      PopulateListsCommand = new DelegateCommand(o => ReloadArticlesNoAsync());
      ShowLinkStatusCommand = new DelegateCommand(o => ShowLinkStatus());
      SelectedArticles = new ObservableCollection<Domain.Article>();
      // Linking and creating in Revit both depend on the article selection, so any change to it
      // re-evaluates their CanExecute.
      SelectedArticles.CollectionChanged +=
        (sender, args) =>
        {
          CreateLinkedArticle.RaiseCanExecuteChanged();
          CreateArticleInRevitCommand.RaiseCanExecuteChanged();
        };
      SelectedLinkedArticles = new ObservableCollection<LinkedItemBase<RevitElementType, Domain.Article>>();
      // Unlinking and syncing the selection both depend on the selected linked pairs.
      SelectedLinkedArticles.CollectionChanged +=
        (sender, args) =>
        {
          UnLinkCommand.RaiseCanExecuteChanged();
          SyncSelectedCommand.RaiseCanExecuteChanged();
        };
      categories = RevitExternalArticleAttributeManager.GetDefaultCategories(data);
      externalManager = new RevitExternalArticleAttributeManager(data, categories);
      attributeConfigurationForMatching = articleAttributeConfigurationForMatching;
      this.classificationEntryColumnBuilderFactory = classificationEntryColumnBuilderFactory;
      this.articleColumnBuilderFactory = articleColumnBuilderFactory;
      this.statusExternalOnlyColumnBuilderFactory = statusExternalOnlyColumnBuilderFactory;
      this.configEditorViewModelFactory = configEditorViewModelFactory;
      this.userPreferenceService = userPreferenceService;
      this.itemMapperBuilderFactory = itemMapperBuilderFactory;
      this.multiConfigStateProvider = multiConfigStateProvider;
      this.itemPropertyMapperFactory = itemPropertyMapperFactory;
      this.listExporter = listExporter;
      // Two separate article builders are used: one feeds the unlinked-article grid, the other the
      // linked-pair grid, which also gets Revit columns.
      articleColumnBuilder = articleColumnBuilderFactory.Create();
      var columnBuilderLinkedArticle = articleColumnBuilderFactory.Create();
      classificationEntryColumnBuilder = classificationEntryColumnBuilderFactory.Create();
      articleColumnBuilder.SetDefaultColumn<string>(x => x.Number);
      articleColumnBuilder.SetDefaultColumn<string>(x => x.Name);
      // Adds a default column showing whether an article has a Revit family file.
      articleColumnBuilder.SetDefaultColumn(GetHasRevitFamilyFileAttributeDefinition());
      ArticleColumns = articleColumnBuilder.CreateColumnManager("LinkFFEArticleWindow");
      columnBuilderLinkedArticle.SetDefaultColumn<string>(x => x.Number);
      columnBuilderLinkedArticle.SetDefaultColumn<string>(x => x.Name);
      // These three columns bind through "ExternalElement." paths, so they show the Revit side of
      // each linked pair.
      columnBuilderLinkedArticle.SetDefaultColumns(new List<IGridListViewColumnDefinition>
      {
        new GridListColumnDefinition("ExternalElement.CategoryName", Language.GetLang("LANG_SUB_ITEM_CATEGORY_SHORT"), ListViewColumnDataFormat.Default, 120, ListViewColumnIncludeOption.PreviouslySelected)
        {
          GroupName = Language.GetLang("LANG_FAMILY"), DefaultPosition = 3
        },
        new GridListColumnDefinition("ExternalElement.FamilyName", Language.GetLang("LANG_FAMILY"), ListViewColumnDataFormat.Default, 120, ListViewColumnIncludeOption.PreviouslySelected)
        {
          GroupName = Language.GetLang("LANG_FAMILY"), DefaultPosition = 4
        },
        new GridListColumnDefinition("ExternalElement.Name", Language.GetLang("LANG_NAME"), ListViewColumnDataFormat.Default, 120, ListViewColumnIncludeOption.PreviouslySelected)
        {
          GroupName = Language.GetLang("LANG_FAMILY"), DefaultPosition = 5
        }
      });
      // Columns the user adds to the linked grid are bound through the GaltenixItem path, so they
      // read the article of each pair.
      columnBuilderLinkedArticle.RegisterObjectPathForNewColumns("GaltenixItem");
      LinkedArticleColumns = columnBuilderLinkedArticle.CreateColumnManager("LinkFFEArticleWindowLinkedArticle");
      ConfigurationViewModel = new ArticleSyncConfigurationViewModel();
      // Created once per window; Dispose cancels it.
      canceller = new CancellationTokenSource();
      Progress = new ArticleSyncProgressViewModel();
    }

    /// <summary>
    /// Shared progress and log view model. Every long operation starts, advances and closes it.
    /// </summary>
    public ArticleSyncProgressViewModel Progress { get; set; }

    public ObservableCollection<Domain.Article> Articles
    {
      get { return articles; }
    }

    public ObservableCollection<FamilySymbolViewModel> FamilySymbols
    {
      get { return symbols; }
    }

    public ObservableCollection<LinkedItemBase<RevitElementType, Domain.Article>> LinkedArticles
    {
      get { return linkedArticles; }
    }

    public ArticleSyncConfigurationViewModel ConfigurationViewModel { get; set; }

    public DelegateCommand CreateLinkedArticle { get; set; }

    public DelegateCommand SyncSelectedCommand { get; set; }

    public DelegateCommand SyncAllCommand { get; set; }

    public DelegateCommand UnLinkCommand { get; set; }

    public DelegateCommand CloseCommand { get; set; }

    public DelegateCommand AutoLinkCommand { get; set; }

    public DelegateCommand LoadedCommand { get; set; }

    public DelegateCommand CategoriesCommand { get; set; }

    public DelegateCommand SelectAttributeConfigurationCommand { get; set; }

    public DelegateCommand CreateArticleInGaltenixCommand { get; set; }

    public DelegateCommand CreateArticleInRevitCommand { get; set; }

    public DelegateCommand PopulateListsCommand { get; set; }

    public DelegateCommand ShowLinkStatusCommand { get; set; }

    /// <summary>
    /// Each set installs a new Filter on the default view of the current articles collection. The
    /// filter reads the field, so it matches articles whose Name or Number contains the text,
    /// ignoring case; a null Name or Number is skipped. Example: filter "ch" keeps Name "Chair" and
    /// Number "CH-01".
    /// </summary>
    public string ArticleFilter
    {
      get { return articleFilter; }

      set
      {
        articleFilter = value;
        var articleView = CollectionViewSource.GetDefaultView(articles);
        articleView.Filter = o =>
        {
          var article = (Domain.Article)o;
          return (article.Name != null && article.Name.Contains(articleFilter, StringComparison.CurrentCultureIgnoreCase))
                 || (article.Number != null && article.Number.Contains(articleFilter, StringComparison.CurrentCultureIgnoreCase));
        };
      }
    }

    /// <summary>
    /// Keeps symbols whose Name, FamilyName or CategoryName contains the text, ignoring case.
    /// LoadDataUpdateUi sets it again after a reload because the new collection has a new default
    /// view.
    /// </summary>
    public string FamilySymbolsFilter
    {
      get { return familySymbolsFilter; }
      set
      {
        familySymbolsFilter = value;
        var symbolView = CollectionViewSource.GetDefaultView(symbols);
        symbolView.Filter = o =>
        {
          var symbol = (FamilySymbolViewModel)o;
          return (symbol.Name.Contains(familySymbolsFilter, StringComparison.CurrentCultureIgnoreCase)
                  || symbol.FamilyName.Contains(familySymbolsFilter, StringComparison.CurrentCultureIgnoreCase)
                  || symbol.CategoryName.Contains(familySymbolsFilter, StringComparison.CurrentCultureIgnoreCase));
        };
      }
    }

    /// <summary>
    /// Linking needs exactly one selected symbol, so every change here re-evaluates the link
    /// command.
    /// </summary>
    public FamilySymbolViewModel SelectedFamilySymbol
    {
      get { return selectedFamilySymbol; }

      set
      {
        selectedFamilySymbol = value;
        OnPropertyChanged("SelectedFamilySymbol");
        CreateLinkedArticle.RaiseCanExecuteChanged();
      }
    }

    /// <summary>
    /// Set from outside. DataLoaded uses its UniqueId to preselect the same type once the lists are
    /// loaded.
    /// </summary>
    public ElementType SelectedRevitFamilySymbol { get; set; }

    public ObservableCollection<Domain.Article> SelectedArticles
    {
      get { return selectedArticles; }
      set
      {
        selectedArticles = value;
        OnPropertyChanged("SelectedArticles");
      }
    }

    /// <summary>
    /// Zero means no preselection. Otherwise DataLoaded selects the unlinked article with this Id.
    /// </summary>
    public int SelectedArticleId { get; set; }

    public ObservableCollection<LinkedItemBase<RevitElementType, Domain.Article>> SelectedLinkedArticles { get; set; }

    /// <summary>
    /// Setting a non-null configuration starts an asynchronous reload. A null value is stored
    /// without reloading.
    /// </summary>
    public IAttributeConfigurationExtended AttributeConfigurationForMatching
    {
      get
      {
        return attributeConfigurationForMatching;
      }
      set
      {
        attributeConfigurationForMatching = value;
        if (value != null)
        {
          LoadDataAsync();
        }
        Notify(() => AttributeConfigurationForMatching);
      }
    }

    public IColumnManager ArticleColumns { get; }

    public IColumnManager LinkedArticleColumns { get; }

    public bool MultipleConfigurationsInUse { get; set; }

    /// <summary>
    /// Creates the SyncOptions once and then returns that instance. The configuration dialog edits
    /// it, so choices persist between sync runs in the same window.
    /// </summary>
    private SyncOptions ExporterOptions
    {
      get { return syncOptions ?? (syncOptions = new SyncOptions()); }
    }

    public string WindowTitle
    {
      get { return Language.GetLang("LANG_FAMILY_TYPE_GALTENIX_ITEM"); }
    }

    /// <summary>
    /// True when the last match found duplicate keys on either side. It is notified at the end of
    /// each UI update.
    /// </summary>
    public bool ShowDuplicatedWarning
    {
      get { return (syncResult != null && (syncResult.DuplicateExternalApplication.Count > 0 || syncResult.DuplicateGaltenix.Count > 0)); }
    }

    /// <summary>
    /// Creates one new article for each selected Revit type inside a single Revit transaction. It
    /// then writes the link key, pushes data back to the element, optionally uploads the families
    /// after commit, and finally reloads the lists.
    /// </summary>
    public void CreateArticleInGaltenix(object param)
    {
      if(!FamilySymbols.Any(vm => vm.IsSelected))
      {
        messageBoxService.Warn(Language.GetLang("LANG_YOU_MUST_SELECT_ONE_OR_MORE_FAMILY_TYPES"), Language.GetLang("LANG_CREATE_ITEM_IN_GALTENIX"));
        return;
      }

      // The dialog collects level, responsibility, classifications and the upload flag used below.
      NewArticleViewModel newArticleViewModel = new NewArticleViewModel(
          new DbItemMapperBuilder<ArticleLevel>(),
          new DefaultClassificationTreeWidgetBoldManager(),
          classificationEntryColumnBuilderFactory,
          itemPropertyMapperFactory,
          listExporter,
          true);

      DialogServiceBase.CommonDialogService.ShowDialog<NewArticleView>(this, newArticleViewModel);

      if(!newArticleViewModel.DialogResult)
      {
        return;
      }

      // Uploading needs a key definition that is valid for system family type sync; otherwise the
      // method stops before any change.
      bool createSystemComponents = newArticleViewModel.UploadFamilySymbol;
      IExternalAttributeDefinition uniqueID = AttributeConfigurationForMatching.ExternalAttributeKeyDefinition;
      if(createSystemComponents)
      {
        if (uniqueID.IsInvalidForSystemFamilyTypeSync()
        )
        {
            messageBoxService.Error(string.Format(Language.GetLang("LANG_USER_ERROR_UPLOAD_GLOBAL_ID"), uniqueID.Label));
            return;
        }
      }

      // Checked before the transaction starts, so a read-only document gets no partial changes.
      if(data.Document.IsReadOnly)
      {
        messageBoxService.Error(Language.GetLang("LANG_THE_DOCUMENT_IS_IN_READ_ONLY_MODE"));
        return;
      }

      // One progress step per selected type.
      Progress.StartProgress(FamilySymbols.Count(s => s.IsSelected));

      // Pairs are collected here and uploaded only after the transaction has been committed.
      var itemsToUpload = new List<Tuple<Domain.Article, RevitElementType>>();

      using(Transaction transaction = data.Document.InitializeTransaction())
      {
        transaction.Start("Add Item to galteNix");

        foreach(var item in FamilySymbols.Where(s => s.IsSelected).Select(o => o.Element))
        {
          Progress.AdvanceProgress();

          var elementType = new RevitElementType(item);

          string responsibilityCode = newArticleViewModel.SelectedResponsibility;

          // An empty responsibility code means none, so no responsibility is looked up.
          if(responsibilityCode.Equals(string.Empty))
          {
            responsibilityCode = null;
          }

          // Each type may fall under a different configuration, so the merged one is resolved per
          // element.
          IAttributeConfigurationExtended attributeConfigurationExtended = multiConfigState.GetMergedConfig(elementType);
          RevitElementTypeSyncManager manager = new RevitElementTypeSyncManager(attributeConfigurationExtended);
          var articleMapper = DbItemMapperManager.GetInstance<Domain.Article>();
          
          ArticleLevel level = new DbItemMapperBuilder<ArticleLevel>().GetItem(newArticleViewModel.SelectedLevel.Id);
          Responsibility responsibility = responsibilityCode == null ? null : new DbItemMapperBuilder<Responsibility>().GetItem(responsibilityCode);

          var configs = attributeConfigurationExtended.Elements.AsList();
          // The name comes from the first mapped Revit parameter that feeds the article's Name
          // property. It falls back to the element's own name when no mapping exists or the value
          // is empty. Example: a type "Chair 600" without a name mapping produces an article named
          // "Chair 600".
          ElementValue nameElement = configs.Where(x => x.ExternalAttributeDefinition != null)
            .Where(x => Equals(x.GaltenixAttributeDefinition, articleMapper.GetProperty<string>(a => a.Name)))
            .Select(x => RevitUtils.GetElementValue(data.Document, item, x.ExternalAttributeDefinition))
            .FirstOrDefault();

          if (nameElement == null || string.IsNullOrEmpty(nameElement.StringValue))
          {
            nameElement = new ElementValue(item.Name);
          }

          var articleToCreate = new Domain.Article()
          {
            Level = level,
            Responsibility = responsibility,
            ToBeModeled = true,
            Name = nameElement.StringValue,
          };
          
          // The article is saved first, before classifications are set. Any failed save rolls back
          // the Revit transaction, undoing the Revit changes for every type handled so far, and
          // then returns.
          var saver = new DbItemPersister<Domain.Article>();
          var builder = DbItemMapperBuilder.Create<Domain.Article>();
          if(!saver.Save(articleToCreate))
          {
            transaction.RollBack();
            Progress.CloseProgress();
            return;
          }

          // At most two classifications, with unselected ones dropped.
          var classifications = new[]
          {
            newArticleViewModel.SelectedItemNumberGivingClassification,
            newArticleViewModel.SelectedSystemNumberGivingClassification
          }.Where(x => x != null).ToList();

          if(classifications.Any())
          {
            // The classification property is found through the type's Id, so an entry without a
            // type cannot be set.
            if(classifications.Any(e => e.ClassificationType == null))
            {
              throw new ArgumentException("Unable to set clasification value. Must set classification type to classification entry.");
            }

            var legacyArticleMapper = LegacyItemPropertyMapperFactory.Create<Domain.Article>();
            var extraClassificationProperties = classifications.Select(classificationEntry => legacyArticleMapper.GetExtraRelatedPropertyDefinition<ClassificationEntry>(classificationEntry.ClassificationType.Id)).ToList();
            // Loads the stored classification values so the comparison below sees the real current
            // value.
            builder.Reload(articleToCreate, extraClassificationProperties);

            foreach(var classificationEntry in classifications)
            {
              var classificationProperty = legacyArticleMapper.GetExtraRelatedPropertyDefinition<ClassificationEntry>(classificationEntry.ClassificationType.Id);

              // When the item-number-giving classification changes, RunNo is cleared before the
              // second save. Example: the saved article holds entry A and the user picked B, so
              // RunNo becomes empty.
              if(!object.Equals(articleToCreate.GetValue(classificationProperty), classificationEntry) && classificationEntry.ClassificationType.IsItemNumberGivingClassification)
              {
                articleToCreate.RunNo = string.Empty;
              }

              articleToCreate.SetValue(classificationProperty, classificationEntry);
            }

            if(!saver.Save(articleToCreate))
            {
              transaction.RollBack();
              Progress.CloseProgress();
              return;
            }
          }
          
          // Loads every attribute of the merged configuration so the sync below has complete data.
          var attributeDefinitions = attributeConfigurationExtended.AllGaltenixDbAttributes.ToList();
          builder.Reload(articleToCreate, attributeDefinitions);

          // The shared parameters must exist on the category before the key or other values can be
          // written to the element.
          EnsureSharedParametesAreCreated(item);
          
          
          if(!linker.WriteKeyData(articleToCreate, elementType))
          {
            transaction.RollBack();
            Progress.CloseProgress();
            return;
          }

          // Responsibility code and ToBeModeled were set on the new article, so they are written
          // back to their mapped Revit parameters when such a mapping exists.
          var responsibilityValue = configs.Where(x => x.ExternalAttributeDefinition != null).FirstOrDefault(a => Equals(a.GaltenixAttributeDefinition, articleMapper.GetProperty<string>(x => x.Responsibility.Code)));

          if (responsibilityValue != null)
          {
            elementType.SetElementValue(new ElementValue(articleToCreate.Responsibility?.Code), responsibilityValue.ExternalAttributeDefinition);
          }
          var isToBeModeledElement = configs.Where(x => x.ExternalAttributeDefinition != null).FirstOrDefault(a => Equals(a.GaltenixAttributeDefinition, articleMapper.GetProperty<bool>(x => x.ToBeModeled)));

          if (isToBeModeledElement != null)
          {
            elementType.SetElementValue(new ElementValue(true), isToBeModeledElement.ExternalAttributeDefinition);
          }

          // The third argument says whether the current user may write the article.
          manager.SyncItemData(articleToCreate, elementType, !articleToCreate.IsReadOnly(ProjectBase.CurrentInstance.CurrentUser), true, false);

          itemsToUpload.Add(Tuple.Create(articleToCreate, elementType));
        }
        RevitUtils.CommitWithChecks(transaction, data.Document);
      }

      // The upload runs outside the transaction, with the pairs gathered in the loop.
      if (newArticleViewModel.UploadFamilySymbol)
      {
        var familyLibrary = FamilyLibraryService();

        bool success = familyLibrary.UploadAll(itemsToUpload.Select(x => new ToBeUploadedElement(x.Item1, x.Item2.RevitElement)), Progress.AppendLogLine);
        if (!success)
        {
          Progress.ReportError("Failed to upload family file.");
        }
      }

      Progress.CloseProgress();

      // Reloads so the new links move the types out of the unlinked list.
      LoadDataAsync();
    }

    /// <summary>
    /// Loads the family files of the selected articles into the document and links each one. It is
    /// enabled only when every selected article has a family file.
    /// </summary>
    public void CreateArticleInRevit(object param)
    {
      var uniqueID = AttributeConfigurationForMatching.ExternalAttributeKeyDefinition;

      // Category-independent type shared parameters are created before the key check.
      attributeConfigurationForMatching.CreateTypeSharedParameters(null, data.Document);

      if (uniqueID.IsInvalidForSystemFamilyTypeSync()
      )
      {
        messageBoxService.Error(string.Format(Language.GetLang("LANG_USER_ERROR_UPLOAD_GLOBAL_ID"), uniqueID.Label));
        return;
      }

      // The progress bar gets one step; the actual work is reported through the log.
      Progress.StartProgress(1);

      LoadFamily();

      // An empty log closes the progress silently; otherwise "finished" is shown.
      if (string.IsNullOrEmpty(Progress.Log))
      {
        Progress.CloseProgress();
        return;
      }

      Progress.AppendLogLine(Language.GetLang("LANG_FINISHED"));
      Progress.SetProgressDone();
    }

    /// <summary>
    /// Downloads files for the selected articles, then imports each family in its own transaction
    /// and links it in a second one. An article without a file is logged and skipped. The first
    /// failed import or link rolls back its transaction and returns false at once.
    /// </summary>
    private bool LoadFamily()
    {
      var observer = new ObserverCallback<string>((_, logText) => Progress.AppendLogLine(logText), (_, ex) => Progress.ReportError(ex.Message));

      List<Domain.Article> articles = SelectedArticles.ToList();

      Progress.AppendLog("Downloading families...");

      var familyLibrary = FamilyLibraryService();
      // Files are matched back to articles by the family file id in GetFileForArticle.
      IList<ArticleFile> files = familyLibrary.DownloadFamilyFiles(articles, Progress.AppendLogLine, Progress);
      var loadedItems = new List<Domain.Article>();
      var toBeAdded = new List<LinkedItemBase<RevitElementType, Domain.Article>>();

      foreach(var article in articles)
      {
        ArticleFile articleFile = GetFileForArticle(article, files);
        if(articleFile == null)
        {
          Progress.AppendLogLine("No families found to import for " + article.NumberAndName);
          continue;
        }

        IEnumerable<Element> symbols;
        using(var t = data.Document.InitializeAutoTransaction("Import Family for " + article.Label + " from galteNix"))
        {
          if(!familyLibrary.ImportFamily(articleFile.TempPath, article, out symbols, observer))
          {
            Progress.AppendLog("Loading family in Revit failed");
            t.RollBack();
            return false;
          }
          t.Commit();
        }

        // Only the first element returned by the import is linked to the article.
        Element symbol = symbols.First();

        using(var t = data.Document.InitializeAutoTransaction("Link " + symbol.Name + " to Item in galteNix"))
        {
          if(!LinkArticle(symbol, article))
          {
            Progress.AppendLog("Could not link item " + article.Number + " to family type " + symbol.Name);
            t.RollBack();
            return false;
          }
          t.Commit();
        }

        // build the new list
        toBeAdded.Add(new LinkedItemBase<RevitElementType, Domain.Article>
        {
          GaltenixItem = article, ExternalElement = new RevitElementType(symbol), State = LinkedItemStates.Linked
        });
        loadedItems.Add(article);
      }

      // Update the UI
      toBeAdded.ForEach(x => LinkedArticles.Add(x));
      // The bound lists change only after the loop has finished without an early return.
      loadedItems.ForEach(x => Articles.Remove(x));
      return true;
    }

    /// <summary>
    /// False on an empty selection. Otherwise every selected article's has-family-file value must
    /// be true; it is cast to bool, so it has to be loaded and non-null.
    /// </summary>
    private bool CanCreateArticleInRevit(object obj)
    {
      if(SelectedArticles.IsNullOrEmpty())
      {
        return false;
      }

      var articleMapper = (ArticleMapper)DbItemMapperManager.GetInstance<Domain.Article>();

      return SelectedArticles.All(a => (bool)a.GetValue(articleMapper.GetHasRevitFamilyFileAttributeDefinition()));
    }

    /// <summary>
    /// On every call it first creates the category-independent type shared parameters of the
    /// matching configuration. After that, each category gets its type or instance parameters from
    /// the merged configuration only once per window. Example: linking two door types creates the
    /// door type parameters for the first and skips them for the second.
    /// </summary>
    private void EnsureSharedParametesAreCreated(Element element)
    {
      attributeConfigurationForMatching.CreateTypeSharedParameters(null, data.Document);
      var category = element.Category;
      var config = multiConfigState.GetMergedConfig(new RevitElementType(element));

      // Element types get type parameters; any other element, such as a Material, gets instance
      // parameters.
      if(element is ElementType)
      {
        if(categoryTypeParametersCreated.Contains(category))
        {
          return;
        }

        config.CreateTypeSharedParameters(category, data.Document);
        categoryTypeParametersCreated.Add(category);
      }
      else
      {
        if(categoryInstanceParametersCreated.Contains(category))
        {
          return;
        }

        config.CreateInstanceSharedParameters(category, data.Document);
        categoryInstanceParametersCreated.Add(category);
      }
    }

    /// <summary>
    /// Images are synced only when AddImage is on, the user has Full rights, and at least one view
    /// source is chosen.
    /// </summary>
    private bool ShouldSyncImages()
    {
      if(!ExporterOptions.AddImage)
      {
        return false;
      }

      if(ProjectBase.CurrentInstance.CurrentUser.EquipmentRights != PermissionLevel.Full)
      {
        return false;
      }

      return ExporterOptions.GenerateNew3DView || ExporterOptions.UploadExisting2DViews || ExporterOptions.UploadExisting3DViews || ExporterOptions.UploadExistingElevationViews;
    }

    private bool ShouldImportOccurrences()
    {
      return ExporterOptions.ImportOccurrences;
    }

    /// <summary>
    /// Only element-type pairs whose article allows occurrence changes can import occurrences.
    /// </summary>
    private bool CanImportOccurrences(ILinkedItem<RevitElementType, Domain.Article> linkedItem)
    {
      return linkedItem.ExternalElement.RevitElement is ElementType && CanModifyOccurrencesOfItem(linkedItem.GaltenixItem);
    }

    /// <summary>
    /// Both checks pass when the level compares at or below ReadWrite in the PermissionLevel
    /// ordering.
    /// </summary>
    private bool CanModifyOccurrencesOfItem(Domain.Article item)
    {
      Func<bool> isAdmin = () => ProjectBase.CurrentInstance.CurrentUser.EquipmentRights <= PermissionLevel.ReadWrite;
      Func<bool> isDataRw = () => item.UserPermission <= PermissionLevel.ReadWrite;
      return isAdmin() && isDataRw();
    }

    private bool ShouldDeleteNotLinkedOccurrences()
    {
      return ExporterOptions.DeleteNotLinkedOccurrences;
    }

    /// <summary>
    /// Syncs one linked pair using the merged configuration for its element. Sub-articles first get
    /// their dependent attributes reloaded.
    /// </summary>
    private void Sync(ILinkedItem<RevitElementType, Domain.Article> item)
    {
      RevitElementType revitElementType = new RevitElementType(item.ExternalElement.RevitElement);
      IAttributeConfigurationExtended attributeConfigurationExtended = multiConfigState.GetMergedConfig(item.ExternalElement);
      RevitElementTypeSyncManager manager = new RevitElementTypeSyncManager(attributeConfigurationExtended);
      var itemWithDependentAttributes = ReloadDependentAttributes(item.GaltenixItem);
      manager.SyncItemData(itemWithDependentAttributes, revitElementType, !item.GaltenixItem.IsReadOnly(ProjectBase.CurrentInstance.CurrentUser), false, false);
    }

    /// <summary>
    /// Computes whether images and occurrences are possible for the items, then hands
    /// ExporterOptions and okAction to the configuration view model.
    /// </summary>
    private void ShowConfiguration(Action okAction, IEnumerable<LinkedItemBase<RevitElementType, Domain.Article>> items, bool shouldImportOccurrences, bool showUploadFamilySymbolChkBox)
    {
      items = items.EnumeratedAndVerified("items");
      LinkedItemState linkedItemState = CheckIfImagesCanBeExtracted(items);
      bool canImportOccurrences = this.CanImportOccurrences(items);
      this.ConfigurationViewModel.Show(ExporterOptions, AttributeConfigurationForMatching.Name, linkedItemState, shouldImportOccurrences, canImportOccurrences, showUploadFamilySymbolChkBox, okAction);
    }

    /// <summary>
    /// Opens a status dialog built from the last matcher and externalElements, with article Id,
    /// Name and Number loaded and the two family name definitions shown for the Revit side.
    /// </summary>
    private void ShowLinkStatus()
    {
        var i = LegacyItemPropertyMapperFactory.Create<Domain.Article>();
        var viewModel = new SyncFilterResultViewModelBase<RevitElementType, Domain.Article>(
        AttributeConfigurationForMatching,
        matcher,
        externalElements,
        DbItemMapperBuilder.Create<Domain.Article>(),
        new List<string>()
        {
            i.GetProperty(x => x.Id).StringId,
            i.GetProperty(x => x.Name).StringId,
            i.GetProperty(x => x.Number).StringId
        },
        new[] { FamilySymbolNameAttributeDefinition.RevitFamilysymbolName, FamilySymbolFamilyNameAttributeDefinition.RevitFamilysymbolFamilyName },
        externalManager,
        "FamilyTypeToItem",
        null,
        "Revit",
        this.articleColumnBuilderFactory,
        this.statusExternalOnlyColumnBuilderFactory,
        false);

      DialogServiceBase.CommonDialogService.ShowDialog<SyncFilterResultWindow>(this, viewModel);
    }

    /// <summary>
    /// Only family symbols carry images. Example: one symbol and one material give SomeHaveImages.
    /// An empty set gives AllHaveImages, because All holds on no items.
    /// </summary>
    private LinkedItemState CheckIfImagesCanBeExtracted(IEnumerable<LinkedItemBase<RevitElementType, Domain.Article>> itemsToLink)
    {
      itemsToLink = itemsToLink.EnumeratedAndVerified("itemsToLink");
      if(!itemsToLink.All(x => x.ExternalElement.RevitElement is FamilySymbol))
      {
        if(!itemsToLink.Any(x => x.ExternalElement.RevitElement is FamilySymbol))
        {
          return LinkedItemState.NoneHaveImages;
        }
        return LinkedItemState.SomeHaveImages;
      }
      return LinkedItemState.AllHaveImages;
    }

    /// <summary>
    /// True for an empty set; otherwise every article must allow occurrence changes.
    /// </summary>
    private bool CanImportOccurrences(IEnumerable<LinkedItemBase<RevitElementType, Domain.Article>> itemsToLink)
    {
      return itemsToLink.All(x => CanModifyOccurrencesOfItem(x.GaltenixItem));
    }

    /// <summary>
    /// Lets the user pick the item configuration that matches model types with items (as 017's
    /// item sync and 026's room sync do); whatever the dialog returns is taken.
    /// </summary>
    private void SelectAttributeConfiguration(object param)
    {
      var viewModel = new AttributeConfigurationSelectionViewModel(
          data,
          ShowConfigOptions.ShowArticleAttributeConfigs,
          Container.Instance.Get<IAttributeConfigurationGrouper>(),
          Container.Instance.Get<ICategorySelectionRegistryPersister>(),
          Container.Instance.Get<IAttributeConfigurationFactory>(),
          ProjectBase.CurrentInstance.CurrentUser,
          configEditorViewModelFactory,
          ProjectBase.CurrentInstance.Cache);

      DialogServiceBase.CommonDialogService.ShowDialog<Torvoza.Galtenix.Revit.Views.AttributeConfigurationSelectionWindow>(this, viewModel);

      // Assigned through the property, so a non-null choice triggers a reload.
      AttributeConfigurationForMatching = viewModel.GetOneSelectedConfig();
    }

    /// <summary>
    /// Shows the category dialog, then reads the categories back through GetDefaultCategories,
    /// updates externalManager and the category cache, and reloads.
    /// </summary>
    private void OpenCategoryDialog(object param)
    {
      var viewModel = new FamilyCategorySelectorViewModel(data);
      DialogServiceBase.CommonDialogService.ShowDialog<MultipleSelectorWindow>(this, viewModel);

      categories = RevitExternalArticleAttributeManager.GetDefaultCategories(data);
      externalManager.Categories = categories;

      categoryCache.Refresh(data);
      LoadDataAsync();
    }

    /// <summary>
    /// Loads all ToBeModeled articles with every attribute the configurations, the visible columns,
    /// the family-file columns and the grouping level need.
    /// </summary>
    private IEnumerable<Domain.Article> GetArticles()
    {
      var builder = new DbItemMapperBuilder<Domain.Article>();
      
      // Combines attributes from the linked grid's classification columns with both grids' article
      // columns, so every visible column has its data loaded.
      var columnDefinitions = classificationEntryColumnBuilder.GetAttributesForColumnDefinitions(LinkedArticleColumns.ColumnCollection).ToList();
      var primaryColumns = articleColumnBuilder.GetAttributesForColumnDefinitions(ArticleColumns.ColumnCollection);
      var associatedColumns = articleColumnBuilder.GetAttributesForColumnDefinitions(LinkedArticleColumns.ColumnCollection);
      columnDefinitions.AddRange(primaryColumns);
      columnDefinitions.AddRange(associatedColumns);
      // The property with id "afs_1" is stored for grouping in LoadDataUpdateUi.
      this.mainLevelDef = ItemPropertyMapperQueryPropertyExtensions.GetPropertyRecursiveById(LegacyItemPropertyMapperFactory.Create<Domain.Article>(), "afs_1");
      var result = builder.Filter(w => w.Where(article => article.ToBeModeled).IsTrue())
        .WithAttributes(multiConfigState.GetConfigAttributesToLoad())
        .WithAttributes(columnDefinitions)
        .WithAttributes(new[]
        {
          this.GetHasRevitFamilyFileAttributeDefinition(),
          this.GetRevitFamilyFileIdAttributeDefinition()
        })
        .WithAttributes(new[]
        {
          this.mainLevelDef
        })
        .Get()
        .AsList();

      return result;
    }

    private void ReloadArticlesNoAsync()
    {
      using(new WaitCursor())
      {
        LoadDataUpdateUi(LoadData());
      }
    }

    private AttributeDefinition GetHasRevitFamilyFileAttributeDefinition()
    {
      var articleMapper = (ArticleMapper)DbItemMapperManager.GetInstance<Domain.Article>();
      var property = articleMapper.GetHasRevitFamilyFileAttributeDefinition();
      return property;
    }

    private AttributeDefinition GetRevitFamilyFileIdAttributeDefinition()
    {
      var articleMapper = (ArticleMapper)DbItemMapperManager.GetInstance<Domain.Article>();
      var property = articleMapper.GetRevitFamilyFileIdAttributeDefinition();
      return property;
    }

    /// <summary>
    /// Runs LoadData on a worker thread and reports faults. On success, the UI update and then
    /// postDataLoadAction run on the synchronization context captured here, so the call has to come
    /// from the UI thread. Neither runs if the load faults or is cancelled.
    /// </summary>
    private void LoadDataAsync(Action postDataLoadAction = null)
    {
      var loadDataResult = Task.Factory.StartNew(LoadData, canceller.Token);
      loadDataResult.ContinueWith(t =>
      {
        ReportTaskException.ReportException(t);
      }, TaskContinuationOptions.OnlyOnFaulted);
      var onWuiThread = loadDataResult.ContinueWith(t =>
      {
        LoadDataUpdateUi(t.Result);
        postDataLoadAction?.Invoke();
      }, canceller.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
      onWuiThread.ContinueWith(ReportTaskException.ReportException, TaskContinuationOptions.OnlyOnFaulted);
    }

    /// <summary>
    /// IsLoading is true for the duration of the load, even when it throws. multiConfigState is
    /// assigned here before the articles are queried, because GetArticles reads it.
    /// </summary>
    private IEnumerable<Domain.Article> LoadData()
    {
      try
      {
        IsLoading = true;
        multiConfigState = multiConfigStateProvider.Retrieve(externalManager, userSelectedAttributeConfigurations);
        return GetArticles();
      }
      finally
      {
        IsLoading = false;
      }
    }

    /// <summary>
    /// Rebuilds linker, matcher, the document's element types and all three lists from the loaded
    /// articles. Each article ends up either in a linked pair or among the unlinked articles; each
    /// element either in a pair or among the unlinked symbols.
    /// </summary>
    private void LoadDataUpdateUi(IEnumerable<Domain.Article> articles)
    {
      MultipleConfigurationsInUse = multiConfigState.CalculateNumbersOfConfigsInUse;
      Notify(() => MultipleConfigurationsInUse);

      linker = new RevitArticleSyncManager(attributeConfigurationForMatching);
      matcher = new Matcher<RevitElementType, Domain.Article>(attributeConfigurationForMatching);
      // Reads the element types of the chosen categories from the document on the UI thread.
      externalElements = RevitUtils.GetElementTypes(data.Document, categories).Select(element => new RevitElementType(element)).ToList();
      syncResult = matcher.Match(articles, externalElements);
      // The collections are replaced instead of refilled, so the Notify calls below are what make
      // the bindings pick up the new instances.
      linkedArticles = new ObservableCollection<LinkedItemBase<RevitElementType, Domain.Article>>(syncResult.Linked);
      symbols = new ObservableCollection<FamilySymbolViewModel>(syncResult.AllOnlyExternalApplication.Select(o => new FamilySymbolViewModel(o.RevitElement)));
      this.articles = new ObservableCollection<Domain.Article>(syncResult.AllOnlyGaltenix);

      // The new collections have new default views, so the stored filters are installed again.
      if(!string.IsNullOrEmpty(articleFilter))
      {
        ArticleFilter = articleFilter;
      }

      if(!string.IsNullOrEmpty(familySymbolsFilter))
      {
        FamilySymbolsFilter = familySymbolsFilter;
      }

      // Groups symbols by category and sorts them by category, family and name.
      var symbolView = CollectionViewSource.GetDefaultView(symbols);
      symbolView.GroupDescriptions.Add(new PropertyGroupDescription("CategoryName"));
      symbolView.SortDescriptions.Add(new SortDescription("CategoryName", ListSortDirection.Ascending));
      symbolView.SortDescriptions.Add(new SortDescription("FamilyName", ListSortDirection.Ascending));
      symbolView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));

      var articlesView = CollectionViewSource.GetDefaultView(this.articles);
      
      // Articles are grouped by the value of mainLevelDef and sorted by number.
      articlesView.GroupDescriptions.Add(new ParametricItemValueGroupDescription(this.mainLevelDef));
      articlesView.SortDescriptions.Add(new SortDescription("Number", ListSortDirection.Ascending));

      var linkedArticlesView = CollectionViewSource.GetDefaultView(linkedArticles);
      linkedArticlesView.SortDescriptions.Add(new SortDescription("GaltenixItem.Number", ListSortDirection.Ascending));

      Notify(() => Articles);
      Notify(() => FamilySymbols);
      Notify(() => LinkedArticles);
      Notify(() => ShowDuplicatedWarning);

      SyncAllCommand.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Links the first selected article with the selected symbol in one transaction. On success the
    /// pair moves to the linked list and out of both unlinked lists. The transaction is committed
    /// even when linking fails.
    /// </summary>
    public void LinkArticle(object param)
    {
      Domain.Article article = SelectedArticles.FirstOrDefault();

      using(var transaction = data.Document.InitializeTransaction())
      {
        try
        {
          var status = transaction.Start($"Link Family Symbol {SelectedFamilySymbol.Name} with galteNix");

          if(status == TransactionStatus.Started)
          {
            if(LinkArticle(SelectedFamilySymbol.Element, article))
            {
              LinkedArticles.Add(new LinkedItemBase<RevitElementType, Domain.Article>
              {
                GaltenixItem = article, ExternalElement = new RevitElementType(SelectedFamilySymbol.Element), State = LinkedItemStates.Linked
              });
              FamilySymbols.Remove(SelectedFamilySymbol);
              Articles.Remove(article);
            }
            RevitUtils.CommitWithChecks(transaction, data.Document);
          }
          else
          {
            // A transaction that did not reach Started is reported as an error instead of linking
            // without one.
            throw new GaltenixException("Unable to link " + article?.NumberAndName + ". Unable to start transaction. Please try again.");
          }
        }
        catch(Autodesk.Revit.Exceptions.ApplicationException ex)
        {
          // Revit errors are rethrown with the article in the message.
          throw new GaltenixException("Unable to link " + article?.NumberAndName + ". Revit refused with the error: " + ex.Message);
        }
      }

      SyncAllCommand.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Exactly one article and one symbol must be selected.
    /// </summary>
    public bool CanLinkArticleExecute(object param)
    {
      return SelectedArticles?.Count == 1 && SelectedFamilySymbol != null;
    }

    /// <summary>
    /// Removes the link of every selected pair, keeping the values named here and the type name,
    /// family name and symbol-name definitions. It moves each pair back to the unlinked lists,
    /// commits, and then reloads.
    /// </summary>
    public void UnLinkArticle(object param)
    {
      string[] preservedNames = new[] { "name", "article_function_number" };
      BuiltInParameter[] preservedBuiltInParameters =
        new BuiltInParameter[] {BuiltInParameter.ALL_MODEL_TYPE_NAME, BuiltInParameter.ALL_MODEL_FAMILY_NAME};

      var exludedParameters = externalManager
        .GetAllExternalAttributeDefinitions()
        .OfType<RevitExternalAttributeDefinition>()
        .Where(definition => preservedBuiltInParameters.Contains(definition.BuiltInParameter))
        .Concat<IExternalAttributeDefinition>(externalManager
        .GetAllExternalAttributeDefinitions()
        .OfType<FamilySymbolNameAttributeDefinition>())
        .ToList();

      var manager = new RevitElementTypeSyncManager(AttributeConfigurationForMatching, preservedNames, messageBoxService, exludedParameters);
      Transaction transaction = data.Document.InitializeTransaction();
      transaction.Start("Unlink Family Symbols from galteNix");

      // Iterates over a copy, because pairs are removed from the bound list during the loop.
      foreach(var t in SelectedLinkedArticles.ToList())
      {
        Domain.Article galtenixItem = t.GaltenixItem;

        var isReadWrite = !galtenixItem.IsReadOnly(ProjectBase.CurrentInstance.CurrentUser);

        manager.Unlink(galtenixItem, t.ExternalElement, isReadWrite);
        Articles.Add(t.GaltenixItem);
        FamilySymbols.Add(new FamilySymbolViewModel(t.ExternalElement.RevitElement));
        LinkedArticles.Remove(t);
      }
      RevitUtils.CommitWithChecks(transaction, data.Document);

      SyncAllCommand.RaiseCanExecuteChanged();
      LoadDataAsync();
    }

    public bool CanUnLinkArticle(object param)
    {
      return SelectedLinkedArticles.Any();
    }

    /// <summary>
    /// The action only runs through the configuration dialog. It syncs every linked pair in one
    /// transaction, then exports images if enabled, then syncs nested families as sub-items for
    /// pairs whose element is a FamilySymbol.
    /// </summary>
    public void SyncAll(object param)
    {
      Action action = () =>
                      {
                        RevitTaskExecutor.ExecuteInTransaction(Language.GetLang("LANG_SYNC_ALL_FAMILY_SYMBOLS_WITH_GALTENIX"),
                                                               () =>
                                                               {
                                                                 // One progress step per linked pair.
                                                                 Progress.StartProgress(linkedArticles.Count);
                                                                 foreach(var item in linkedArticles)
                                                                 {
                                                                   Progress.AdvanceProgress();
                                                                   EnsureSharedParametesAreCreated(item.ExternalElement.RevitElement);
                                                                   Sync(item);
                                                                 }
                                                               }, data);

                        if(ShouldSyncImages())
                        {
                          var exporter = new FamilyImageExporter(userPreferenceService, itemMapperBuilderFactory);
                          exporter.Export(linkedArticles, ExporterOptions);
                        }
                        if (syncOptions.SyncSubs)
                        {
                          var syncNestedFamiliesAsSubs = Container.NinjectInstance.Kernel.Get<SyncNestedFamiliesAsSubs>();
                          var materialsLinked = this.LinkedArticles.Where(x => x.ExternalElement.RevitElement is FamilySymbol);
                          foreach (var linked in materialsLinked)
                          {
                            string errorMessage;
                            syncNestedFamiliesAsSubs.Sync(linked, LinkedArticles, out errorMessage);
                          }
                        }

                        Progress.CloseProgress();
                      };
      ShowConfiguration(action, linkedArticles, shouldImportOccurrences: false, showUploadFamilySymbolChkBox: false);
    }

    /// <summary>
    /// Only sub-articles (ParentId &gt; 0) are reloaded, and only when the configurations ask for
    /// DynGui attributes. The same instance is returned either way. Example: an article with
    /// ParentId 0 comes back unchanged.
    /// </summary>
    private Domain.Article ReloadDependentAttributes(Domain.Article itemToReload)
    {
      Func<Domain.Article, bool> belongsToSubArticle = item => item.ParentId > 0;
      IEnumerable<DbAttributeDefinition> configAttributesToLoad = multiConfigState.GetConfigAttributesToLoad();
      List<AttributeDefinition> subArticlesDependentAttributes = configAttributesToLoad
        .OfType<AttributeDefinition>()
        .Where(def => def.IsDynGui())
        .ToList();

      if (belongsToSubArticle.Invoke(itemToReload) && subArticlesDependentAttributes.Any())
      {
        new DbItemMapperBuilder<Domain.Article>().Reload(itemToReload, subArticlesDependentAttributes);
      }
      return itemToReload;
    }

    public bool CanSyncAll(object param)
    {
      // Also false before the first load assigns the list.
      return linkedArticles != null && linkedArticles.Count > 0;
    }

    public bool CanSyncSelected(object param)
    {
      return SelectedLinkedArticles.Count > 0;
    }

    /// <summary>
    /// The user picks an article attribute and a Revit attribute. A symbol becomes a candidate for
    /// an article when its value contains the article's key. Each article is then linked to its
    /// single candidate, or to the only candidate whose value starts with the key. Everything runs
    /// in one transaction and is followed by a reload.
    /// </summary>
    public void AutoLink(object param)
    {
      var galtenixAttributes = new SearchAttributeBuilderBase<Domain.Article>(LegacyItemPropertyMapperFactory.Instance).GetBasicSearchAttributeDefinition();
      var revitAttributes = externalManager.GetAllExternalAttributeDefinitions().ToArray();
      var vm = new AutoSyncViewModel
      {
        GaltenixAttributes = galtenixAttributes.ToList(),
        SelectedGaltenixAttribute = galtenixAttributes.First(),
        RevitAttributes = revitAttributes.OrderBy(a => a.Label).ToList(),
        SelectedRevitAttribute = revitAttributes.First()
      };

      var optionsWindow = new ArticleAutoSyncOptionsWindow();
      DialogHelper.StaticShowModalDialog(optionsWindow, vm);

      if(optionsWindow.DialogResult != true)
      {
        return;
      }

      var attributesToLoad = attributeConfigurationForMatching.AllGaltenixDbAttributes.ToList();
      IList<Domain.Article> articlesToMatch = articles.ToList();
      // When the chosen attribute is not loaded yet, the unlinked articles are queried again with
      // it, keeping only those with an Id already in the list.
      if(!attributesToLoad.Contains(vm.SelectedGaltenixAttribute))
      {
        attributesToLoad.Add(vm.SelectedGaltenixAttribute);
        articlesToMatch = new DbItemMapperBuilder<Domain.Article>()
          .Filter(w => w.Where(a => a.ToBeModeled).IsTrue())
          .WithAttributes(attributesToLoad)
          .Get()
          .Where(a => articles.Any(x => x.Id == a.Id))
          .ToList();
      }

      Progress.StartProgress(articlesToMatch.Count);

      Transaction transaction = data.Document.InitializeTransaction();
      transaction.Start(Language.GetLang("LANG_LINK_FAMILY_SYMBOLS_WITH_GALTENIX"));

      var symbolValues = new Dictionary<Element, string>();
      // Key per article is the string form of the chosen attribute, or null when it is missing.
      var articleKeyValues = articlesToMatch.ToDictionary(a => a, a => a.GetAttribute(vm.SelectedGaltenixAttribute)?.StrValue);
      var symbolsMatchedToArticles = articlesToMatch.ToDictionary(a => a, a => new List<Element>());

      foreach(var familySymbol in symbols)
      {
        // Symbols without a value are skipped and get no entry in symbolValues.
        object value = RevitUtils.GetElementValue(data.Document, familySymbol.Element, vm.SelectedRevitAttribute).Value;
        if(value == null)
        {
          continue;
        }

        string symbolKeyAttribute = value.ToString();
        Element symbol = familySymbol.Element;
        symbolValues.Add(familySymbol.Element, symbolKeyAttribute);
        // Blank keys never match. Example: key "AB-12" matches the symbol values "AB-12 Chair" and
        // "XAB-12".
        articleKeyValues
          .Where(article => !string.IsNullOrWhiteSpace(article.Value) && symbolKeyAttribute.Contains(article.Value))
          .ForEach(matchedArticle => symbolsMatchedToArticles[matchedArticle.Key].Add(symbol));
      }

      // Articles with the fewest candidates come first, so unambiguous matches claim their symbols
      // early. Articles without candidates come last and only log a failure with count 0.
      var orderedMatches = symbolsMatchedToArticles
        .Where(match => match.Value.Any())
        .OrderBy(match => match.Value.Count)
        .Concat(symbolsMatchedToArticles.Where(match => !match.Value.Any())).ToList();

      foreach(var match in orderedMatches)
      {
        Progress.AdvanceProgress();
        string articleKey = articleKeyValues[match.Key];
        Progress.AppendLog(Language.GetLang("LANG_SEARCHING_FOR_FAMILY_WITH").FormatWith(vm.SelectedRevitAttribute.Label, articleKey));
        // Lets the progress window repaint, since this loop runs on the UI thread.
        WpfUtil.DoEvents();

        Domain.Article matchedArticle = match.Key;
        // Tie-break by prefix. Example: with candidates "AB-12 Chair" and "XAB-12" for key
        // "AB-12", only the first starts with the key, so it is linked.
        var startingWithKey = match.Value.Where(s => symbolValues[s].StartsWith(articleKeyValues[matchedArticle])).ToList();
        Element matchedSymbol = match.Value.Count == 1 ? match.Value.Single() : startingWithKey.Count == 1 ? startingWithKey.Single() : null;

        if(matchedSymbol != null)
        {
          // The linked symbol is removed from every candidate list, so later articles cannot take
          // it too.
          symbolsMatchedToArticles.ForEach(m => m.Value.Remove(matchedSymbol));
          LinkArticle(matchedSymbol, matchedArticle);
          Progress.AppendLogLine(Language.GetLang("LANG_FOUND_ONE_LINKING_OK"));
        }
        else
        {
          Progress.AppendLogLine(Language.GetLang("LANG_FOUND_LINKING_FAILED").FormatWith(match.Value.Count));
        }
      }

      RevitUtils.CommitWithChecks(transaction, data.Document);

      // The finish message and command refresh wait until the reloaded lists are shown.
      LoadDataAsync(() =>
      {
        Progress.AppendLogLine(Language.GetLang("LANG_FINISHED"));
        Progress.SetProgressDone();
        SyncAllCommand.RaiseCanExecuteChanged();
      });
    }

    /// <summary>
    /// Also set from the worker thread inside LoadData.
    /// </summary>
    public bool IsLoading
    {
      get { return isLoading; }
      set
      {
        isLoading = value;
        Notify("IsLoading");
      }
    }

    public void Loaded(object param)
    {
      LoadDataAsync(DataLoaded);
    }

    /// <summary>
    /// First preselects the type given in SelectedRevitFamilySymbol. Then the current selection is
    /// resolved again by UniqueId, because the reload created new FamilySymbolViewModel instances.
    /// Setting null first makes sure the change is raised.
    /// </summary>
    private void DataLoaded()
    {
      if(SelectedRevitFamilySymbol != null)
      {
        var firstOrDefault = FamilySymbols.FirstOrDefault(f => f.UniqueId == SelectedRevitFamilySymbol.UniqueId);
        if(firstOrDefault != null)
        {
          SelectedFamilySymbol = firstOrDefault;
        }
      }

      if(selectedFamilySymbol != null)
      {
        Element element = selectedFamilySymbol.Element;
        SelectedFamilySymbol = null;
        SelectedFamilySymbol = FamilySymbols.FirstOrDefault(s => s.UniqueId == element.UniqueId);
        OnPropertyChanged("SelectedFamilySymbol");
      }

      // Preselects the article with SelectedArticleId when it is among the unlinked articles.
      if(SelectedArticleId != 0)
      {
        var selected = articles.FirstOrDefault(a => a.Id == SelectedArticleId);
        if(selected != null)
        {
          // The bound collection is kept, so the CollectionChanged handler from the constructor
          // stays attached, and it is left holding only this article.
          selectedArticles.Clear();
          selectedArticles.Add(selected);
        }
      }
    }

    public void Dispose()
    {
      // Cancels a pending load. categories is the same list externalManager holds, so it is
      // emptied there too.
      canceller?.Cancel();
      syncResult = null;
      selectedFamilySymbol = null;
      SelectedRevitFamilySymbol = null;
      LinkedArticles?.Clear();
      categories?.Clear();
      categoryInstanceParametersCreated.Clear();
      categoryTypeParametersCreated.Clear();
    }

    /// <summary>
    /// Opens no transaction, so callers must already have one open. It creates shared parameters,
    /// writes the key while passing the duplicate sets of the last match, and on success syncs the
    /// article's data into the element through the merged configuration.
    /// </summary>
    private bool LinkArticle(Element element, Domain.Article article)
    {
      EnsureSharedParametesAreCreated(element);
      var type = new RevitElementType(element);
      var duplicateGaltenix = syncResult?.DuplicateGaltenix;

      if(linker.WriteKeyData(article, type, duplicateGaltenix, syncResult?.DuplicateExternalApplication))
      {
        IAttributeConfigurationExtended attributeConfigurationExtended = multiConfigState.GetMergedConfig(type);
        RevitElementTypeSyncManager manager = new RevitElementTypeSyncManager(attributeConfigurationExtended);
        manager.SyncItemData(article, type, !article.IsReadOnly(ProjectBase.CurrentInstance.CurrentUser), false, false);
        return true;
      }
      return false;
    }

    public void StartSyncSelected(object param)
    {
      // The occurrence option is offered when at least one selected pair could import occurrences,
      // and the upload checkbox is shown.
      ShowConfiguration(SyncSelected, SelectedLinkedArticles.ToList(), SelectedLinkedArticles.Any(x => CanImportOccurrences(x)), true);
    }

    /// <summary>
    /// Runs the chosen sync options for the selected pairs in this order: file-key check,
    /// transactional sync, upload, images, nested sub-items. It reloads only when family files were
    /// downloaded.
    /// </summary>
    private void SyncSelected()
    {
      Scenarios.StartNewSystemComponentsScenario(data, AttributeConfigurationForMatching);
      // Lazy, so the service is built only when a step needs it, and SyncAction and the upload
      // share one instance.
      Lazy<FamilyLibraryService> familyLibrary = new Lazy<FamilyLibraryService>(FamilyLibraryService);

      // Downloading or uploading files needs a key definition valid for system family type sync.
      if (ExporterOptions.DownloadFamilyFiles  || ExporterOptions.UploadFamilyFiles)
      {
        var uniqueID = AttributeConfigurationForMatching.ExternalAttributeKeyDefinition;
        if (uniqueID.IsInvalidForSystemFamilyTypeSync()
        )
        {
            messageBoxService.Error(string.Format(Language.GetLang("LANG_USER_ERROR_UPLOAD_GLOBAL_ID"), uniqueID.Label));
            return;
        }
      }
      bool result;
      try
      {
        // The transaction name shows the first selected element, followed by ", ..." when more are
        // selected.
        string message = Language.GetLang("LANG_SYNC_WITH_GALTENIX").FormatWith(SelectedLinkedArticles.First().ExternalElement.Label + (SelectedLinkedArticles.Count > 1 ? ", ..." : string.Empty));
        result = RevitTaskExecutor.ExecuteInTransaction(message, t => SyncAction(t, familyLibrary), data);
      }
      finally
      {
        // SyncAction turns the updater off while reimporting families; this turns it back on even
        // if the sync throws.
        ClearKeyUpdater.Disable = false;
      }
      if(!result)
      {
        Progress.ReportError("Sync with galtenix failed");
      }

      if(ExporterOptions.UploadFamilyFiles)
      {
        var toBeUploaded = SelectedLinkedArticles.Select(x => new ToBeUploadedElement { ModeledItem = x.ExternalElement.RevitElement, PlannedItem = x.GaltenixItem });
        if(!familyLibrary.Value.UploadAll(toBeUploaded, Progress.AppendLogLine))
        {
          Progress.ReportError("Failed to upload family file");
          return;
        }
      }

      if(ShouldSyncImages())
      {
        var exporter = new FamilyImageExporter(userPreferenceService, itemMapperBuilderFactory);
        exporter.Export(SelectedLinkedArticles.ToList(), ExporterOptions);
      }

      if (syncOptions.SyncSubs)
      {
        var syncNestedFamiliesAsSubs = Container.NinjectInstance.Kernel.Get<SyncNestedFamiliesAsSubs>();
        var materialsLinked = this.SelectedLinkedArticles.Where(x => x.ExternalElement.RevitElement is FamilySymbol);
        foreach (var linked in materialsLinked)
        {
          string errorMessage;
          syncNestedFamiliesAsSubs.Sync(linked, LinkedArticles, out errorMessage);
        }
      }

      Progress.SetProgressDone();
      if(ExporterOptions.DownloadFamilyFiles)
      {
        LoadDataAsync();
      }
    }

    private void SyncAction(Transaction transaction, Lazy<FamilyLibraryService> familyLibrary)
    {
      // Keeps one selected element per category for the occurrence importer.
      var duplicateTypes = SelectedLinkedArticles.Select(x => x.ExternalElement).DistinctBy(x => x.CategoryId);
      IImportItemOccurrences importer = Container.Instance.Get<ImportItemOccurrencesFactory>().Create(new RevitCommandDataWrapper(data), duplicateTypes, ShouldDeleteNotLinkedOccurrences());
      importer.CmdExecuted += (res) =>
      {
        Progress.AdvanceProgress();
      };

      SelectedLinkedArticles.ForEach(link => EnsureSharedParametesAreCreated(link.ExternalElement.RevitElement));
      // Only element-type pairs enter the main loop; materials are synced separately below. A
      // preview is made only when the option is on and the pair allows occurrence changes.
      var syncPreviews = SelectedLinkedArticles
        .Where(x => x.ExternalElement.RevitElement is ElementType)
        .Select(linkedItem => new { linkedItem, ImportOccurrences = ShouldImportOccurrences() && CanImportOccurrences(linkedItem) ? Maybe.AThing(importer.GetPreview(linkedItem.ExternalElement.UniqueId, linkedItem.GaltenixItem.Id)) : Maybe<IImportPreview>.Nothing })
        .ToList();
      // One step per pair plus one per previewed import command. Example: two types, the first
      // with three commands, give 1+3+1 = 5 steps.
      var totalSteps = 0;

      foreach(var toSync in syncPreviews)
      {
        ++totalSteps;
        totalSteps += toSync.ImportOccurrences.Take(i => i.Commands).Else(() => Enumerable.Empty<ICommandRequest>()).Sum(cmd => 1);
      }
      Progress.StartProgress(totalSteps);

      var results = new List<ImportResult>();
      IList<ArticleFile> files = null;
      List<LinkedItemBase<RevitElementType, Domain.Article>> materialsToSync = this.SelectedLinkedArticles.Where(i => i.ExternalElement.RevitElement is Material).ToList();

      if(ExporterOptions.DownloadFamilyFiles)
      {
        Progress.AppendLog("Downloading families ");
        files = familyLibrary.Value.DownloadFamilyFiles(SelectedLinkedArticles.Select(x => x.GaltenixItem), Progress.AppendLog, Progress);

        // A downloaded file named "MaterialLibrary.rvt" triggers material replacement before the
        // materials are synced.
        var materialFile = files.SingleOrDefault(f => f.Name == "MaterialLibrary.rvt");
        if(materialFile != null)
        {
          materialsToSync = this.ReplaceMaterials(materialFile, materialsToSync);
        }
        Progress.AppendLogLine(String.Empty);
      }

      materialsToSync.ForEach(m => Sync(m));

      foreach(var syncStuff in syncPreviews)
      {
        LinkedItemBase<RevitElementType, Domain.Article> item = syncStuff.linkedItem;
        IEnumerable<LinkedItemBase<RevitElementType, Domain.Article>> models = new[] { syncStuff.linkedItem };

        if(ExporterOptions.DownloadFamilyFiles)
        {
          // The key updater is switched off while families are reimported; SyncSelected switches
          // it back on.
          Torvoza.Galtenix.Revit.Updater.ClearKeyUpdater.Disable = true;
          ArticleFile file = this.GetFileForArticle(item.GaltenixItem, files);
          if(file != null)
          {
            var observer = new ObserverCallback<string>((_, logText) => Progress.AppendLogLine(logText));
            IEnumerable<Element> elements;

            // After a reimport, the imported elements are matched against the articles of this
            // sync, and only the resulting pairs are synced. When nothing matches, the item is
            // logged and not synced.
            if(familyLibrary.Value.ImportFamily(file.TempPath, item.GaltenixItem, out elements, observer, item.ExternalElement))
            {
              var articles = syncPreviews.Select(x => x.linkedItem.GaltenixItem);
              var types = elements.Select(elementType => new RevitElementType(elementType));
              var syncData = matcher.Match(articles, types);
              models = syncData.Linked;

              if(!models.Any())
              {
                Progress.AppendLogLine("No matches was found. This is probably not what you wanted!!");
              }
            }
            else
            {
              Progress.AppendLogLine("No families found to import for " + item.GaltenixItem.NumberAndName);
            }
          }
        }

        foreach(var linked in models)
        {
          Sync(linked);
        }

        Progress.AdvanceProgress();

        if(syncStuff.ImportOccurrences.HasValue)
        {
          // An empty outer result means the import failed, so the whole transaction is rolled back
          // and the method returns. An inner value is a result that gets logged together with the
          // earlier ones.
          var result = importer.Execute(syncStuff.ImportOccurrences.Value);
          if(!result.HasValue)
          {
            transaction.RollBack();
            return;
          }

          if(result.Value.HasValue)
          {
            results.Add(result.Value.Value);
          }
          Progress.AppendLogLine(ImportResultConverter.GetCompleteResultAsString(results));
        }        
      }

      // With nothing logged and no upload pending, the progress closes silently.
      if(string.IsNullOrEmpty(Progress.Log) && !(ExporterOptions.UploadFamilyFiles))
      {
        Progress.CloseProgress();
        return;
      }

      Progress.AppendLogLine(Language.GetLang("LANG_FINISHED"));
      Progress.SetProgressDone();
    }

    /// <summary>
    /// Opens the material library from the temp folder and matches the given articles to its
    /// materials. It then imports the matched materials into the project and matches again against
    /// the imported copies. The selected pairs are re-pointed to the imported materials, and the
    /// list of new pairs is returned. The library document is closed without saving in every case.
    /// </summary>
    private List<LinkedItemBase<RevitElementType, Domain.Article>> ReplaceMaterials(Domain.File materialFile, IReadOnlyCollection<LinkedItemBase<RevitElementType, Domain.Article>> linkedMaterialsToSync)
    {
      var manager = new MaterialManager(
        data.Document,
        new ObserverCallback<string>((_, logText) => Progress.AppendLogLine(logText)));

      Document materialDocument = null;
      try
      {
        Progress.AppendLogLine("Loading Materials document...");
        materialDocument = data.Document.Application.OpenDocumentFile(System.IO.Path.Combine(FileSystemHelper.GetdPrisatraTempPath(), materialFile.Name));

        IEnumerable<Material> originalMaterials = MaterialManager.GetAllMaterials(materialDocument);
        SyncMatchResult<RevitElementType, Domain.Article> materialMatchResults = this.matcher.Match(linkedMaterialsToSync.Select(x => x.GaltenixItem), originalMaterials.Select(m => new RevitElementType(m)));

        IEnumerable<Material> importedMaterials = manager.ImportMaterials(materialDocument, materialMatchResults.Linked.Select(l => l.ExternalElement.RevitElement).OfType<Material>());

        List<LinkedItemBase<RevitElementType, Domain.Article>> newMaterialsToSyncWithCorrectElements = matcher.Match(linkedMaterialsToSync.Select(x => x.GaltenixItem), importedMaterials.Select(m => new RevitElementType(m))).Linked;

        foreach(LinkedItemBase<RevitElementType, Domain.Article> linkedMaterial in newMaterialsToSyncWithCorrectElements)
        {
          LinkedItemBase<RevitElementType, Domain.Article> originalLinkedMaterial = this.SelectedLinkedArticles.FirstOrDefault(l => l.GaltenixItem.Equals(linkedMaterial.GaltenixItem));
          if(originalLinkedMaterial != null)
          {
            originalLinkedMaterial.ExternalElement = linkedMaterial.ExternalElement;
          }
        }

        return newMaterialsToSyncWithCorrectElements.ToList();
      }
      finally
      {
        materialDocument?.Close(false);
      }
    }

    /// <summary>
    /// Finds the file whose Id equals the article's family file id. An article without such an id
    /// gets null.
    /// </summary>
    private ArticleFile GetFileForArticle(Domain.Article article, IEnumerable<ArticleFile> files)
    {
      var articleMapper = (ArticleMapper)DbItemMapperManager.GetInstance<Domain.Article>();
      DbContextSelectAttributeDefinition fileIdProperty = articleMapper.GetRevitFamilyFileIdAttributeDefinition();
      int? fileId = article.GetValue(fileIdProperty) as int?;
      return files.FirstOrDefault(f => f.Id == fileId);
    }

    /// <summary>
    /// Builds a new service on each call, bound to the current matching configuration.
    /// </summary>
    private FamilyLibraryService FamilyLibraryService()
    {
      var sqlExecuter = new SqlExecuter(ErrorHandling.Handle);
      IAttributeConfigurationExtended configForUniqueID = AttributeConfigurationForMatching;
      return new FamilyLibraryService(data, configForUniqueID, sqlExecuter, messageBoxService, Progress);
    }

    /// <summary>
    /// Row wrapper for an unlinked Revit element in the symbol list.
    /// </summary>
    public class FamilySymbolViewModel : ViewModelBase
    {
      private readonly Element element;

      public FamilySymbolViewModel(Element element)
      {
        this.element = element;
      }

      public string Name
      {
        get { return element.Name; }
      }

      /// <summary>
      /// Materials show their material category here; other elements show the family name
      /// parameter, or empty text when it has no value.
      /// </summary>
      public string FamilyName
      {
        get
        {
          var material = element as Material;
          if(material != null)
          {
            return material.MaterialCategory;
          }
          return element.get_Parameter(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM).AsString() ?? string.Empty;
        }
      }

      public string CategoryName
      {
        get { return element.Category.Name; }
      }

      public string UniqueId
      {
        get { return element.UniqueId; }
      }

      public Element Element
      {
        get { return element; }
      }

      /// <summary>
      /// Set by the view; CreateArticleInGaltenix acts only on rows where it is true.
      /// </summary>
      public bool IsSelected { get; set; }
    }

    /// <summary>
    /// Holds the attribute lists and choices of the auto-link options dialog.
    /// </summary>
    public class AutoSyncViewModel : ViewModelBase
    {
      public IList<DbAttributeDefinition> GaltenixAttributes { get; set; }

      public DbAttributeDefinition SelectedGaltenixAttribute { get; set; }

      public IList<IExternalAttributeDefinition> RevitAttributes { get; set; }

      public IExternalAttributeDefinition SelectedRevitAttribute { get; set; }
    }
  }
}
