/*
 * Links Revit element types and materials to Article records from the item database and keeps
 * their parameter values in step. The view shows three lists: unlinked articles, unlinked element
 * types, and linked pairs. LoadDataAsync runs LoadData on a worker task, which fetches the merged
 * configuration state and the articles. LoadDataUpdateUi then runs on the UI thread, matches the
 * articles against the element types of the chosen categories, and rebuilds all three collections.
 * That load also sets multiConfigState, linker, matcher and syncResult, so the link, sync and
 * create commands only work after the Loaded command has completed one load. Every change to the
 * model runs inside a Revit transaction, and changed lists are refreshed either directly or by a
 * new load.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using Autodesk.Revit.DB;
using Frontend.Infrastructure;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Revit.Classes;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.SearchColumns;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Syncing;
using Frontend.WPF.Services;
using Frontend.WPF.Dialogs;
using Integration.Concepts.Configurations;
using Desktop.Common.Classification;
using Desktop.Common.Sync;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Torvoza.Galtenix.Revit.FamilyManagment;
using Torvoza.Galtenix.Revit.FamilyManagment.Materials;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.ArticleSync;
using Frontend.Controls.WPF;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Multithreading;
using Frontend.WPF.Utils;
using Frontend.WPF.ViewModel;
using Desktop.Common;
using Autodesk.Revit.UI;
using AddIns.Revit.Import.Instances;
using AddIns.Revit.Import.Instances.ContextItem;
using Infrastructure.Integration.Commands;
using Infrastructure.ORM.Filter;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.ViewModel;
using File = Domain.File;
using Autodesk.Revit.Exceptions;
using Infrastructure.ORM.Property;
using Domain;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Updater;
using Torvoza.Galtenix.Library;
using Application = Autodesk.Revit.ApplicationServices.Application;
using Category = Autodesk.Revit.DB.Category;


namespace Torvoza.Galtenix.Revit.ArticleSync {

	public sealed partial class ArticleSyncViewModel : ViewModelBase, IDisposable {

		/// <summary>
		/// Command context; its Document is the target of every transaction, lookup and import
		/// here.
		/// </summary>
		private readonly IRevitCommandData data;
		/// <summary>
		/// Category cache that is refreshed after the user changes categories in
		/// OpenCategoryDialog.
		/// </summary>
		private readonly IDocumentCategoryCache categoryCache;
		/// <summary>
		/// Built from the default categories in the constructor; its Categories are replaced in
		/// OpenCategoryDialog, and it is passed to the configuration provider on each load.
		/// </summary>
		private readonly RevitExternalArticleAttributeManager externalManager;
		private readonly MultiConfigStateProvider multiConfigStateProvider;
		/// <summary>
		/// Its token is passed both to the loading task and to its UI continuation, so Dispose
		/// stops a pending load from touching the UI.
		/// </summary>
		private readonly CancellationTokenSource canceller;

		/// <summary>
		/// Builds the columns of the unlinked-article grid; GetArticles also uses it to work out
		/// which attributes the visible columns need loaded.
		/// </summary>
		private readonly IColumnBuilder<Article> articleColumnBuilder;
		/// <summary>
		/// Used in GetArticles to collect the classification attributes needed by the
		/// linked-article grid's columns.
		/// </summary>
		private readonly IColumnBuilder<ClassificationEntry> classificationEntryColumnBuilder;
		private readonly IInjectionFactory<IColumnBuilder<ClassificationEntry>> classificationEntryColumnBuilderFactory;
		private readonly IInjectionFactory<IColumnBuilder<Article>> articleColumnBuilderFactory;
		private readonly IInjectionFactory<IColumnBuilder> statusExternalOnlyColumnBuilderFactory;
		private readonly Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory;

		/// <summary>
		/// Categories whose instance shared parameters were already created; together with the next
		/// list it makes EnsureSharedParametesAreCreated run at most once per category and kind
		/// until Dispose clears them.
		/// </summary>
		private readonly IList<Category> categoryInstanceParametersCreated = new List<Category>();
		private readonly IList<Category> categoryTypeParametersCreated = new List<Category>();

		/// <summary>
		/// Lock objects registered with WPF for cross-thread access to the initial collections in
		/// the constructor.
		/// </summary>
		private readonly object linkedArticlesLock = new object();
		private readonly object symbolsLock = new object();
		private readonly object articlesLock = new object();

		/// <summary>
		/// Categories whose element types are collected on each load; re-read from the document
		/// after the category dialog closes.
		/// </summary>
		private IList<Category> categories;
		/// <summary>
		/// Null until the first LoadDataUpdateUi; rebuilt on each load from the current matching
		/// configuration, and also used to re-match imported families and materials.
		/// </summary>
		private Matcher<RevitElementType, Article> matcher;
		/// <summary>
		/// Writes the link key between an article and an element; rebuilt on each load, so any link
		/// call before the first load has no linker.
		/// </summary>
		private ICanWriteKeyData<Article> linker;
		/// <summary>
		/// Result of the last match, holding the linked pairs, the one-sided items and duplicates
		/// on either side; the duplicates are passed on to key writing.
		/// </summary>
		private SyncMatchResult<RevitElementType, Article> syncResult;

		/// <summary>
		/// The three bound collections are replaced with new instances on every load, so code must
		/// go through the fields or properties and never keep an old reference.
		/// </summary>
		private ObservableCollection<Article> articles;
		private ObservableCollection<FamilySymbolViewModel> symbols;
		private ObservableCollection<LinkedItemBase<RevitElementType, Article>> linkedArticles;
		private FamilySymbolViewModel selectedFamilySymbol;
		private ObservableCollection<Article> selectedArticles;
		private string articleFilter;
		private string familySymbolsFilter;
		/// <summary>
		/// Configuration whose external key attribute decides how articles and element types are
		/// matched and linked.
		/// </summary>
		private IAttributeConfiguration attributeConfigurationForMatching;
		private bool isLoading;
		/// <summary>
		/// Created lazily by ExporterOptions; the same instance is shown in the configuration
		/// dialog, so the user's choices there drive the sync steps afterwards.
		/// </summary>
		private FamilyImageExporterOptions exporterOptions;
		/// <summary>
		/// Set by LoadData on the worker thread; supplies the merged configuration for each element
		/// and the extra attributes to load.
		/// </summary>
		private MultiConfigState multiConfigState;
		/// <summary>
		/// Assigned in GetArticles and used in LoadDataUpdateUi to group the article list.
		/// </summary>
		private AttributeDefinition mainLevelDef;
		/// <summary>
		/// Passed to the configuration provider in LoadData as the user's explicit configuration
		/// choice.
		/// </summary>
		private Maybe<SingleSyncAttributeConfigurationSelection> userSelectedAttributeConfigurations = Maybe<SingleSyncAttributeConfigurationSelection>.Nothing;
		/// <summary>
		/// Element types from the last load, passed to the link status window.
		/// </summary>
		private IEnumerable<RevitElementType> externalElements;
		private readonly IMessageBoxService messageBoxService = new MessageBoxService();

		/// <summary>
		/// Sets up collections, commands and column managers but loads nothing; the first load
		/// starts from the Loaded command.
		/// </summary>
		public ArticleSyncViewModel(IRevitCommandData data,
		                            IDocumentCategoryCache categoryCache,
		                            IAttributeConfiguration articleAttributeConfigurationForMatching,
		                            IInjectionFactory<IColumnBuilder<ClassificationEntry>> classificationEntryColumnBuilderFactory,
		                            IInjectionFactory<IColumnBuilder<Article>> articleColumnBuilderFactory,
		                            IInjectionFactory<IColumnBuilder> statusExternalOnlyColumnBuilderFactory,
		                            Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory,
		                            MultiConfigStateProvider multiConfigStateProvider
		                           ) {

			this.data = data;
			this.categoryCache = categoryCache;
			symbols = new ObservableCollection<FamilySymbolViewModel>();
			articles = new ObservableCollection<Article>();
			linkedArticles = new ObservableCollection<LinkedItemBase<RevitElementType, Article>>();
			// Lets WPF bindings read these collections while other threads change them under the
			// matching lock.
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
			// Creating articles is allowed only when the current user has Write equipment rights.
			CreateArticleInGaltenixCommand = new DelegateCommand(CreateArticleInGaltenix, p =>
				ProjectBase.CurrentInstance.CurrentUser.EquipmentRights == PermissionLevel.Write);
			CreateArticleInRevitCommand = new DelegateCommand(CreateArticleInRevit, CanCreateArticleInRevit);
			PopulateListsCommand = new DelegateCommand(o => ReloadArticlesNoAsync());
			ShowLinkStatusCommand = new DelegateCommand(o => ShowLinkStatus());
			SelectedArticles = new ObservableCollection<Article>();
			// Selection changes re-evaluate the commands whose can-execute depends on which
			// articles are selected.
			SelectedArticles.CollectionChanged += (sender, args) => {
				CreateLinkedArticle.RaiseCanExecuteChanged();
				CreateArticleInRevitCommand.RaiseCanExecuteChanged();
			};
			SelectedLinkedArticles = new ObservableCollection<LinkedItemBase<RevitElementType, Article>>();
			// The same applies to the linked-pair selection, which drives unlinking and syncing
			// selected pairs.
			SelectedLinkedArticles.CollectionChanged += (sender, args) => {
				UnLinkCommand.RaiseCanExecuteChanged();
				SyncSelectedCommand.RaiseCanExecuteChanged();
			};
			// Categories are read first because the external attribute manager is built with them.
			categories = RevitExternalArticleAttributeManager.GetDefaultCategories(data);
			externalManager = new RevitExternalArticleAttributeManager(data, categories);
			attributeConfigurationForMatching = articleAttributeConfigurationForMatching;
			this.classificationEntryColumnBuilderFactory = classificationEntryColumnBuilderFactory;
			this.articleColumnBuilderFactory = articleColumnBuilderFactory;
			this.statusExternalOnlyColumnBuilderFactory = statusExternalOnlyColumnBuilderFactory;
			this.configEditorViewModelFactory = configEditorViewModelFactory;
			this.multiConfigStateProvider = multiConfigStateProvider;

			// Two article builders are created so the unlinked list and the linked list keep
			// separate column layouts under different manager keys.
			articleColumnBuilder = articleColumnBuilderFactory.Create();
			var linkedArticleColumnBuilder = articleColumnBuilderFactory.Create();
			classificationEntryColumnBuilder = classificationEntryColumnBuilderFactory.Create();

			articleColumnBuilder.SetDefaultColumn(x => x.Number);
			articleColumnBuilder.SetDefaultColumn(x => x.Name);
			// The has-family-file column also decides whether CreateArticleInRevit may run, and
			// GetArticles always loads this attribute.
			articleColumnBuilder.SetDefaultColumn(GetHasRevitFamilyFileAttributeDefinition());

			ArticleColumns = articleColumnBuilder.CreateColumnManager("LinkFFEArticleWindow");

			linkedArticleColumnBuilder.SetDefaultColumn(x => x.Number);
			linkedArticleColumnBuilder.SetDefaultColumn(x => x.Name);
			// These paths bind to the Revit side of a linked pair, grouped together under the
			// family heading.
			linkedArticleColumnBuilder.SetDefaultColumns(new List<IGridListViewColumnDefinition> {
				new GridListColumnDefinition("ExternalElement.CategoryName", Language.Language.GetLang("LANG_SUB_ITEM_CATEGORY_SHORT"), ListViewColumnDataFormat.String, 120, ListViewColumnIncludeOption.Optional) {
					GroupName = Language.Language.GetLang("LANG_FAMILY"),
					DefaultPosition = 3
				},
				new GridListColumnDefinition("ExternalElement.FamilyName", Language.Language.GetLang("LANG_FAMILY"), ListViewColumnDataFormat.String, 120, ListViewColumnIncludeOption.Optional) {
					GroupName = Language.Language.GetLang("LANG_FAMILY"),
					DefaultPosition = 4
				},
				new GridListColumnDefinition("ExternalElement.Name", Language.Language.GetLang("LANG_NAME"), ListViewColumnDataFormat.String, 120, ListViewColumnIncludeOption.Optional) {
					GroupName = Language.Language.GetLang("LANG_FAMILY"),
					DefaultPosition = 5
				},
			});
			// Columns the user adds later get this path prefix, so they bind to the article half
			// of each linked pair.
			linkedArticleColumnBuilder.RegisterObjectPathForNewColumns("GaltenixItem");
			LinkedArticleColumns = linkedArticleColumnBuilder.CreateColumnManager("LinkFFEArticleWindowLinkedArticle");

			ConfigurationViewModel = new ArticleSyncConfigurationViewModel();
			canceller = new CancellationTokenSource();
			Progress = new ArticleSyncProgressViewModel();
		}

		public ArticleSyncProgressViewModel Progress {
			get;
			set;
		}

		public ObservableCollection<Article> Articles
		{
			get
			{
				return articles;
			}
		}

		public ObservableCollection<FamilySymbolViewModel> FamilySymbols
		{
			get
			{
				return symbols;
			}
		}

		public ObservableCollection<LinkedItemBase<RevitElementType, Article>> LinkedArticles
		{
			get
			{
				return linkedArticles;
			}
		}

		public ArticleSyncConfigurationViewModel ConfigurationViewModel
		{
			get;
			set;
		}

		public DelegateCommand CreateLinkedArticle
		{
			get;
			set;
		}

		public DelegateCommand SyncSelectedCommand
		{
			get;
			set;
		}

		public DelegateCommand SyncAllCommand
		{
			get;
			set;
		}

		public DelegateCommand UnLinkCommand
		{
			get;
			set;
		}

		public DelegateCommand CloseCommand
		{
			get;
			set;
		}

		public DelegateCommand AutoLinkCommand
		{
			get;
			set;
		}

		public DelegateCommand LoadedCommand
		{
			get;
			set;
		}

		public DelegateCommand CategoriesCommand
		{
			get;
			set;
		}

		public DelegateCommand SelectAttributeConfigurationCommand
		{
			get;
			set;
		}

		public DelegateCommand CreateArticleInGaltenixCommand
		{
			get;
			set;
		}

		public DelegateCommand CreateArticleInRevitCommand
		{
			get;
			set;
		}

		public DelegateCommand PopulateListsCommand
		{
			get;
			set;
		}

		public DelegateCommand ShowLinkStatusCommand
		{
			get;
			set;
		}

		/// <summary>
		/// Setting the filter installs a predicate on the default view of the current article
		/// collection; LoadDataUpdateUi assigns it again because each load creates a new
		/// collection.
		/// </summary>
		public string ArticleFilter
		{
			get
			{
				return articleFilter;
			}
			set
			{
				articleFilter = value;
				var view = CollectionViewSource.GetDefaultView(articles);
				view.Filter = o => {
					var article = (Article) o;
					// The name is matched ignoring case, but the number is matched with an
					// ordinal, case-sensitive Contains. For example, filter "ab" matches the name
					// "Abc" but not the number "AB-1".
					return article.Name != null && article.Name.Contains(articleFilter, StringComparison.CurrentCultureIgnoreCase) ||
					       article.Number != null && article.Number.Contains(articleFilter);
				};
			}
		}

		public string FamilySymbolsFilter
		{
			get
			{
				return familySymbolsFilter;
			}
			set
			{
				familySymbolsFilter = value;
				var view = CollectionViewSource.GetDefaultView(symbols);
				view.Filter = o => {
					var symbol = (FamilySymbolViewModel) o;
					// All three texts are matched ignoring case; a symbol matches if any of them
					// contains the filter text.
					return symbol.Name.Contains(familySymbolsFilter, StringComparison.CurrentCultureIgnoreCase) ||
					       symbol.FamilyName.Contains(familySymbolsFilter, StringComparison.CurrentCultureIgnoreCase) ||
					       symbol.CategoryName.Contains(familySymbolsFilter, StringComparison.CurrentCultureIgnoreCase);
				};
			}
		}

		public FamilySymbolViewModel SelectedFamilySymbol
		{
			get
			{
				return selectedFamilySymbol;
			}
			set
			{
				// Raising can-execute keeps the link command in step with the symbol selection.
				selectedFamilySymbol = value;
				OnPropertyChanged("SelectedFamilySymbol");
				CreateLinkedArticle.RaiseCanExecuteChanged();
			}
		}

		/// <summary>
		/// Element type handed in by the caller; after the first load DataLoaded selects the list
		/// entry with the same UniqueId.
		/// </summary>
		public ElementType SelectedRevitFamilySymbol { get; set; }

		public ObservableCollection<Article> SelectedArticles
		{
			get
			{
				return selectedArticles;
			}
			set
			{
				selectedArticles = value;
				OnPropertyChanged("SelectedArticles");
			}
		}

		/// <summary>
		/// Article id to preselect after the first load; zero means nothing is preselected.
		/// </summary>
		public int SelectedArticleId { get; set; }

		public ObservableCollection<LinkedItemBase<RevitElementType, Article>> SelectedLinkedArticles { get; set; }

		public IAttributeConfiguration AttributeConfigurationForMatching
		{
			get
			{
				return attributeConfigurationForMatching;
			}
			set
			{
				attributeConfigurationForMatching = value;
				// A new non-null configuration triggers a full reload so matching uses the new
				// key; null only stores the value.
				if (value != null)
				{
					LoadDataAsync();
				}
				Notify("AttributeConfigurationForMatching");
			}
		}


		public IColumnManager ArticleColumns
		{
			get;
			private set;
		}

		public IColumnManager LinkedArticleColumns
		{
			get;
			private set;
		}

		public bool MultipleConfigurationsInUse { get; set; }

		public string WindowTitle
		{
			get
			{
				return Language.Language.GetLang("LANG_FAMILY_TYPE_GALTENIX_ITEM");
			}
		}

		public bool ShowDuplicatedWarning
		{
			get
			{
				// True when the last match found the same key more than once on either side.
				return syncResult != null && (syncResult.DuplicateExternalApplication.Count > 0 || syncResult.DuplicateGaltenix.Count > 0);
			}
		}

		private FamilyImageExporterOptions ExporterOptions
		{
			get
			{
				// Created on first use and then reused, so option changes persist for the life of
				// the view model.
				return exporterOptions ?? (exporterOptions = new FamilyImageExporterOptions());
			}
		}

		/// <summary>
		/// Creates one article per checked family symbol, saves it, and links it to that symbol.
		/// Everything runs in a single Revit transaction, so a failed save or key write rolls back
		/// the Revit changes for all symbols and stops. The family files are uploaded only after
		/// the commit, and the lists are then reloaded.
		/// </summary>
		public void CreateArticleInGaltenix(object param) {
			if (FamilySymbols.Count(vm => vm.IsSelected) == 0) {
				messageBoxService.Warn(Language.Language.GetLang("LANG_YOU_MUST_SELECT_ONE_OR_MORE_FAMILY_TYPES"), Language.Language.GetLang("LANG_CREATE_ITEM_IN_GALTENIX"));
				return;
			}

			var windowModel = new NewArticleViewModel(new DbItemMapperBuilder<ArticleLevel>(), new DefaultClassificationTreeWidgetBoldManager(), classificationEntryColumnBuilderFactory, true);
			DialogServiceBase.CommonDialogService.ShowDialog<View.NewArticleView>(this, windowModel);

			if (!windowModel.DialogResult) {
				return;
			}

			var shouldCreate = windowModel.UploadFamilySymbol;
			var articleKeyAttribute = AttributeConfigurationForMatching.ExternalAttributeKeyDefinition;
			// Uploading needs a key attribute that works for system family types; otherwise the
			// user gets an error and nothing is created.
			if (shouldCreate && articleKeyAttribute.IsInvalidForSystemFamilyTypeSync()) {
				messageBoxService.Error(string.Format(Language.Language.GetLang("LANG_USER_ERROR_UPLOAD_GLOBAL_ID"), articleKeyAttribute.Label));
				return;
			}

			if (data.Document.IsReadOnly) {
				messageBoxService.Error(Language.Language.GetLang("LANG_THE_DOCUMENT_IS_IN_READ_ONLY_MODE"));
				return;
			}

			// One progress step per checked symbol, advanced at the top of each loop pass.
			Progress.StartProgress(FamilySymbols.Count(s => s.IsSelected));
			var families = new List<Tuple<Article, RevitElementType>>(); 
			using (var transaction = RevitUtils.InitializeTransaction(data.Document)) {
				transaction.Start("Add Item to galteNix");

				foreach (var elementType in FamilySymbols.Where(s => s.IsSelected).Select(o => o.Element)) {
					Progress.AdvanceProgress();
					var familySymbol = new RevitElementType(elementType);
					var responsibility = windowModel.SelectedResponsibility;
					// An empty responsibility from the dialog means none, so no Responsibility
					// record is looked up.
					if (responsibility.Equals(string.Empty)) {
						responsibility = null;
					}
					
					// Each symbol may fall under a different configuration, so the merged
					// configuration and the sync manager are built per symbol.
					var configMerged = multiConfigState.GetMergedConfig(familySymbol);
					var manager = new RevitElementTypeSyncManager(configMerged);

					var itemMapper = DbItemMapperManager.GetInstance<Article>();
					var articleLevel = new DbItemMapperBuilder<ArticleLevel>().GetItem(windowModel.SelectedLevel.Id);
					var responsibilityItem = responsibility != null ? new DbItemMapperBuilder<Responsibility>().GetItem(responsibility) : null;
					// The new article takes the symbol's family and type name from the document as
					// its name.
					var newItem = new Article {
						Level = articleLevel,
						Responsibility = responsibilityItem,
						ToBeModeled = true,
						Name = new FamilySymbolAndTypeNameAttributeDefinition2(data.Document).GetValueFrom(elementType).Value as string
					};
					var persister = new DbItemPersister<Article>(null);
					var builder = DbItemMapperBuilder.Create<Article>();
					// The first save gives the article its identity before classifications are
					// attached; a failed save ends the whole run.
					if (!persister.Save(newItem)) {
						transaction.RollBack();
						Progress.CloseProgress();
						return;
					}

					// Up to two classification entries come from the dialog; null entries are
					// dropped.
					var classifications = new[] {
						windowModel.SelectedItemNumberGivingClassification,
						windowModel.SelectedSystemNumberGivingClassification
					}.Where(x => {
						 return x != null;
					});

					var classificationsList = classifications.ToList();
					if (classificationsList.Any()) {
						// Each entry needs a classification type to find its attribute; a missing
						// type throws, which leaves the transaction uncommitted.
						if (classificationsList.Any(e => e.ClassificationType == null)) {
							throw new ArgumentException("Unable to set clasification value. Must set classification type to classification entry.");
						}

						var articleMapper = ItemPropertyMapperFactory.Create<Article>();
						var extraRelatedPropertyDefinitions = classificationsList
						                                      .Select(classificationEntry =>
							                                              articleMapper.GetExtraRelatedPropertyDefinition<ClassificationEntry>(
								                                              classificationEntry.ClassificationType.Id)).ToList();
						// The classification attributes are reloaded so their current values can
						// be compared with the chosen entries.
						builder.Reload(newItem, extraRelatedPropertyDefinitions);

						foreach (var classificationEntry in classificationsList) {
							var attributeDefinition =
								articleMapper.GetExtraRelatedPropertyDefinition<ClassificationEntry>(
									classificationEntry.ClassificationType.Id);
							// When an item-number-giving classification changes, RunNo is cleared
							// before the new entry is set.
							if (!object.Equals(newItem.GetValue(attributeDefinition),
							    classificationEntry)) {
								if (classificationEntry.ClassificationType
								                       .IsItemNumberGivingClassification) {
									newItem.RunNo = string.Empty;
								}
							}

							newItem.SetValue(attributeDefinition, classificationEntry);
						}

						// Saved again only when classifications were set, so the new values are
						// stored.
						if (!persister.Save(newItem)) {
							transaction.RollBack();
							Progress.CloseProgress();
							return;
						}
					}

					// Loads every attribute of the merged configuration so the sync below sees
					// complete data.
					builder.Reload(newItem, configMerged.AllGaltenixDbAttributes.ToList());

					// Shared parameters must exist on the category before the key can be written
					// into the symbol.
					EnsureSharedParametesAreCreated(elementType);
					if (!linker.WriteKeyData(newItem, familySymbol)) {
						transaction.RollBack();
						Progress.CloseProgress();
						return;
					}

					// If the configuration maps the responsibility code, ToBeModeled or the name,
					// those values are written into the symbol's mapped parameter.
					var element = configMerged.Elements.FirstOrDefault(a => a.GaltenixAttributeDefinition.Equals(itemMapper.GetProperty<string>(x => x.Responsibility.Code)));
					if (element != null) {
						familySymbol.SetElementValue(new ElementValue(newItem.Responsibility?.Code), element.ExternalAttributeDefinition, isPropertySet: true);
					}

					element = configMerged.Elements.FirstOrDefault(a => a.GaltenixAttributeDefinition.Equals(itemMapper.GetProperty<bool>(x => x.ToBeModeled)));
					if (element != null) {
						familySymbol.SetElementValue(new ElementValue(true), element.ExternalAttributeDefinition, isPropertySet: true);
					}

					element = configMerged.Elements.FirstOrDefault(a => a.GaltenixAttributeDefinition.Equals(itemMapper.GetProperty<string>(x => x.Name)));
					if (element != null) {
						var att = new FamilySymbolAndTypeNameAttributeDefinition2(data.Document);
						newItem.Name = att.GetValueFrom(elementType).Value as string;

					}
					// Values are pushed into Revit only when the user may edit this article.
					manager.SyncItemData(newItem, familySymbol, pushToExternalApplication: !newItem.IsReadOnly(ProjectBase.CurrentInstance.CurrentUser));

					families.Add(Tuple.Create(newItem, familySymbol));
				}

				// The commit happens once, after every symbol was processed.
				transaction.CommitWithChecks(data.Document);
			}

			// The upload runs outside the transaction and needs the committed article–element
			// pairs collected above.
			if (windowModel.UploadFamilySymbol) {
				var service = this.FamilyLibraryService();
				var ret = service.UploadAll(families.Select(x => new ToBeUploadedElement(x.Item1, x.Item2.RevitElement)), s => Progress.AppendLogLine(s));
				if (!ret) {
					Progress.ReportError("Failed to upload family file.");
				}
			}

			Progress.CloseProgress();
			LoadDataAsync();
		}

		/// <summary>
		/// Downloads and loads the families of the selected articles into Revit and links them. The
		/// progress window closes silently when nothing was logged and otherwise stays open showing
		/// the log.
		/// </summary>
		public void CreateArticleInRevit(object param) {
			var articleKeyAttribute = AttributeConfigurationForMatching.ExternalAttributeKeyDefinition;
			// Type shared parameters of the matching configuration are created with no category
			// before the key check.
			attributeConfigurationForMatching.CreateTypeSharedParameters(null, data.Document);

			if (articleKeyAttribute.IsInvalidForSystemFamilyTypeSync()) {
				messageBoxService.Error(string.Format(Language.Language.GetLang("LANG_USER_ERROR_UPLOAD_GLOBAL_ID"), articleKeyAttribute.Label));
				return;
			}

			Progress.StartProgress(1);
			LoadFamily();
			if (string.IsNullOrEmpty(Progress.Log)) {
				Progress.CloseProgress();
				return;
			}

			Progress.AppendLogLine(Language.Language.GetLang("LANG_FINISHED"));
			Progress.SetProgressDone();
		}

		/// <summary>
		/// Downloads the files for all selected articles in one call, then imports and links each
		/// one in its own pair of auto transactions. A failed import or link rolls back that step
		/// and returns false; articles handled before it stay imported. The lists are updated only
		/// after the loop finishes.
		/// </summary>
		private bool LoadFamily() {
			var log = new ObserverCallback<string>(
				new ObserverCallback<string>.NextDelegate(s => Progress.AppendLogLine(s)),
				e => { Progress.ReportError(e.Message); });
			// Selection is copied because the lists change while this runs.
			var selectedArticles = SelectedArticles.ToList();
			Progress.AppendLog("Downloading families...");
			var service = this.FamilyLibraryService();
			var familyFiles = service.DownloadFamilyFiles(selectedArticles, s => Progress.AppendLogLine(s), Progress);
			var addedArticles = new List<Article>();
			var linkedArticles = new List<LinkedItemBase<RevitElementType, Article>>();

			foreach (var selectedArticle in selectedArticles) {
				// The file is found through the article's family-file id; articles without a
				// matching file are logged and skipped.
				var familyFile = GetFileForArticle(selectedArticle, familyFiles);
				if (familyFile == null) {
					Progress.AppendLogLine($"No families found to import for {selectedArticle.NumberAndName}");
					continue;
				}

				IEnumerable<Element> elementsFromImport;
				using (var transaction = RevitUtils.InitializeAutoTransaction(data.Document, "Import Family for " + selectedArticle.Label + " from galteNix")) {
					if (!service.ImportFamily(familyFile.TempPath, selectedArticle, out elementsFromImport, log)) {
						Progress.AppendLog("Loading family in Revit failed");
						transaction.RollBack();
						return false;
					}
					transaction.Commit();
				}

				// Only the first element returned by the import is linked to the article.
				var firstElementFromFamilyType = elementsFromImport.First();

				using (var transaction = RevitUtils.InitializeAutoTransaction(data.Document, "Link " + firstElementFromFamilyType.Name + " to Item in galteNix")) {
					if (!LinkArticle(firstElementFromFamilyType, selectedArticle)) {
						Progress.AppendLog("Could not link item " + selectedArticle.Number + " to family type " + firstElementFromFamilyType.Name);
						transaction.RollBack();
						return false;
					}
					transaction.Commit();
				}

				// The new pair is marked Copy, as in the other linking paths, and then moved from
				// the unlinked lists into the linked list.
				var item = new LinkedItemBase<RevitElementType, Article> {
					GaltenixItem = selectedArticle,
					ExternalElement = new RevitElementType(firstElementFromFamilyType),
					State = LinkedItemStates.Copy
				};
				linkedArticles.Add(item);
				addedArticles.Add(selectedArticle);
			}
			linkedArticles.ForEach(x => LinkedArticles.Add(x));
			addedArticles.ForEach(x => Articles.Remove(x));

			return true;
		}

		private bool CanCreateArticleInRevit(object obj) {
			if (SelectedArticles.IsNullOrEmpty()) {
				return false;
			}

			var articleMapper = (ArticleMapper) DbItemMapperManager.GetInstance<Article>();
			return SelectedArticles.All(a =>
				(bool) a.GetValue(articleMapper.GetHasRevitFamilyFileAttributeDefinition()));
		}

		/// <summary>
		/// Links the single selected item to the selected element type. A Revit refusal is rethrown
		/// as a GaltenixException carrying the item name.
		/// </summary>
		public void LinkArticle(object param) {
			// CanLinkArticleExecute ensures exactly one article is selected, so the first one is
			// the article to link.
			var selectedArticle = SelectedArticles.FirstOrDefault();
			using (var transaction = RevitUtils.InitializeTransaction(data.Document)) {
				try {
					if (transaction.Start("Link Family Symbol {0} with galteNix".FormatWith(SelectedFamilySymbol.Name)) == TransactionStatus.Started) {
						// If linking returns false, the lists stay unchanged but the transaction
						// is still committed.
						if (LinkArticle(SelectedFamilySymbol.Element, selectedArticle)) {
							LinkedArticles.Add(new LinkedItemBase<RevitElementType, Article> {
								GaltenixItem = selectedArticle,
								ExternalElement = new RevitElementType(SelectedFamilySymbol.Element),
								State = LinkedItemStates.Copy
							});

							// A successful link removes the symbol and the article from the
							// unlinked lists.
							FamilySymbols.Remove(SelectedFamilySymbol);
							Articles.Remove(selectedArticle);
						}

						transaction.CommitWithChecks(data.Document);
					}
					else {
						throw new GaltenixException("Unable to link " + selectedArticle?.NumberAndName + ". Unable to start transaction. Please try again.");
					}
				}
				catch (Autodesk.Revit.Exceptions.ApplicationException e) {
					throw new GaltenixException("Unable to link " + selectedArticle?.NumberAndName + ". Revit refused with the error: " + e.Message);
				}
			}

			// The linked list may have gone from empty to non-empty, so sync-all is re-evaluated.
			SyncAllCommand.RaiseCanExecuteChanged();
		}

		public bool CanLinkArticleExecute(object param) {
			// Requires exactly one selected article and a selected symbol; a null selection
			// collection counts as not allowed.
			return SelectedArticles?.Count == 1 && SelectedFamilySymbol != null;
		}

		/// <summary>
		/// Unlinks the selected pairs in one transaction and moves each article and element back to
		/// the unlinked lists. A full reload follows and rebuilds the lists from a fresh match.
		/// </summary>
		public void UnLinkArticle(object param) {
			// The manager is given these attribute names for unlinking.
			var matchingNames = new[] { "name", "article_function_number" };
			var manager = new RevitElementTypeSyncManager(AttributeConfigurationForMatching, matchingNames);
			var trans = RevitUtils.InitializeTransaction(data.Document);
			trans.Start("Unlink Family Symbols from galteNix");
			// A snapshot is iterated, since the loop removes items from the bound list that the
			// selection is drawn from.
			foreach (var linkedArticle in SelectedLinkedArticles.ToList()) {
				var galtenixItem = linkedArticle.GaltenixItem;
				// The article itself is changed only when the user may edit it.
				var canModify = !galtenixItem.IsReadOnly(ProjectBase.CurrentInstance.CurrentUser);
				manager.Unlink(galtenixItem, linkedArticle.ExternalElement, canModify);
				articles.Add(linkedArticle.GaltenixItem);
				symbols.Add(new FamilySymbolViewModel(linkedArticle.ExternalElement.RevitElement));
				linkedArticles.Remove(linkedArticle);
			}

			trans.CommitWithChecks(data.Document);

			SyncAllCommand.RaiseCanExecuteChanged();
			LoadDataAsync();
		}

		public bool CanUnLinkArticle(object param) {
			return SelectedLinkedArticles.Any();
		}

		/// <summary>
		/// Shows the configuration dialog and runs the sync only when the user confirms it. All
		/// linked pairs are synced in one transaction, and images are exported afterwards if the
		/// options ask for it.
		/// </summary>
		public void SyncAll(object param) {
			Action postLoadAction = () => {
				RevitTaskExecutor.ExecuteInTransaction(Language.Language.GetLang("LANG_SYNC_ALL_FAMILY_SYMBOLS_WITH_GALTENIX"), () => {
					// One progress step per linked pair.
					Progress.StartProgress(linkedArticles.Count);
					foreach (var item in linkedArticles) {
						Progress.AdvanceProgress();
						EnsureSharedParametesAreCreated(item.ExternalElement.RevitElement);
						Sync(item);
					}
				}, data);

				if (ShouldSyncImages()) {
					var exporter = new FamilyImageExporter();
					exporter.Export(linkedArticles, ExporterOptions, data.Document);
				}

				Progress.CloseProgress();
			};
			ShowConfiguration(postLoadAction, linkedArticles, false, false);
		}

		/// <summary>
		/// Reloads the dynamic-GUI attributes of the configuration into the article in place, but
		/// only for articles with a positive ParentId. It returns the same instance.
		/// </summary>
		private Article ReloadDependentAttributes(Article itemToReload) {
			Func<Article, bool> filter = item => item.ParentId > 0;

			var configsAttrsToLoad = multiConfigState.GetConfigAttributesToLoad();
			var dynGuiAttrDefitions = configsAttrsToLoad
				.OfType<AttributeDefinition>()
				.Where(def => def.IsDynGui()).ToList();

			if (filter(itemToReload) && dynGuiAttrDefitions.Any()) {
				new DbItemMapperBuilder<Article>()
					.Reload(itemToReload, dynGuiAttrDefitions);
			}

			return itemToReload;
		}

		public bool CanSyncAll(object param) {
			// Also false before the first load builds the linked list.
			return linkedArticles != null && linkedArticles.Count > 0;
		}

		public bool CanSyncSelected(object param) {
			return SelectedLinkedArticles.Count > 0;
		}

		/// <summary>
		/// Links articles to symbols by comparing one article attribute with one Revit parameter
		/// that the user picks. A symbol is a candidate for an article when its parameter text
		/// contains the article's non-blank value. Articles with the fewest candidates are handled
		/// first, and each symbol is linked at most once. Everything runs in one transaction,
		/// followed by a reload.
		/// </summary>
		public void AutoLink(object param) {
			var builder = new SearchAttributeBuilderBase<Article>(ItemPropertyMapperFactory.Instance);
			var attrs = builder.GetBasicSearchAttributeDefinition();
			var externalDefs = externalManager.GetAllExternalAttributeDefinitions().ToArray();
			// The dialog opens with the first article attribute and the first external definition
			// preselected.
			var vm = new AutoSyncViewModel {
				GaltenixAttributes = attrs.ToList(),
				SelectedGaltenixAttribute = attrs.First(),
				RevitAttributes = externalDefs.OrderBy(a => a.Label).ToList(),
				SelectedRevitAttribute = externalDefs.First()
			};
			var win = new ArticleAutoSyncOptionsWindow();
			win.StaticShowModalDialog(vm);

			if (win.DialogResult != true) {
				return;
			}

			var galtenixAttributes = attributeConfigurationForMatching.AllGaltenixDbAttributes.ToList();
			var items = articles.ToList();
			// If the chosen attribute was not loaded with the items, they are fetched again with
			// that attribute added, keeping only the items of the list, so linked items stay out.
			if (!galtenixAttributes.Contains(vm.SelectedGaltenixAttribute)) {
				galtenixAttributes.Add(vm.SelectedGaltenixAttribute);

				items = new DbItemMapperBuilder<Article>()
					.Filter(w => w.Where(a => a.ToBeModeled)
					              .IsTrue())
					.WithAttributes(galtenixAttributes)
					.Get().Where(a => articles.Any(x => x.Id == a.Id)).ToList();
			}

			// One progress step per article, including articles without candidates.
			Progress.StartProgress(items.Count);
			var trans = RevitUtils.InitializeTransaction(data.Document);
			trans.Start(Language.Language.GetLang("LANG_LINK_FAMILY_SYMBOLS_WITH_GALTENIX"));

			var symbolValues = new Dictionary<Element, string>();
			// A missing attribute gives a null value; null and blank values never match any
			// symbol.
			var articleKeyValues = items.ToDictionary(a => a, a => a.GetAttribute(vm.SelectedGaltenixAttribute)?.StrValue);
			var symbolsMatchedToArticles = items.ToDictionary(a => a, a => new List<Element>());

			foreach (var symbol in symbols) {
				// Symbols whose parameter has no value are left out of matching and of
				// symbolValues.
				var value = data.Document.GetElementValue(symbol.Element, vm.SelectedRevitAttribute).Value;
				if (value == null) {
					continue;
				}
				var symbolKeyAttribute = value.ToString();
				var element = symbol.Element;
				symbolValues.Add(symbol.Element, symbolKeyAttribute);
				// Matching is containment, so one symbol can be a candidate for several articles.
				// For example, "A-12-3" is a candidate for both "12" and "12-3".
				articleKeyValues
					.Where(
						article => !string.IsNullOrWhiteSpace(article.Value) &&
						           symbolKeyAttribute.Contains(article.Value))
					.ForEach(matchedArticle => { symbolsMatchedToArticles[matchedArticle.Key].Add(element); });
			}

			// Articles with candidates come first, ordered by candidate count, then articles
			// without any. The order is fixed by ToList before the loop starts, so counts that
			// drop later do not reorder it.
			foreach (var match in symbolsMatchedToArticles.Where(match => match.Value.Any()).OrderBy(match => match.Value.Count)
				.Concat(symbolsMatchedToArticles.Where(match => !match.Value.Any())).ToList()) {
				Progress.AdvanceProgress();
				var articleKeyValue = articleKeyValues[match.Key];
				Progress.AppendLog(Language.Language.GetLang("LANG_SEARCHING_FOR_FAMILY_WITH").FormatWith(vm.SelectedRevitAttribute.Label, articleKeyValue));
				// Pumps the UI message queue so the log updates during a long loop.
				WpfUtil.DoEvents();
				var matchedArticle = match.Key;
				// Articles with no candidates never evaluate this predicate, so their null key is
				// not used.
				var filtered = match.Value.Where(
					match2 => symbolValues[match2].StartsWith(articleKeyValues[matchedArticle])).ToList();
				// A single candidate is linked directly; otherwise exactly one candidate whose
				// value starts with the key is needed. For key "12", candidates "A-12" and "12-B"
				// give the one prefix match "12-B", which is linked; two prefix matches link
				// nothing.
				var matchedSymbol = match.Value.Count == 1
					? match.Value.Single()
					: filtered.Count == 1
						? filtered.Single()
						: null;
				if (matchedSymbol != null) {
					// The linked symbol is removed from every candidate list so no later article
					// can take it.
					symbolsMatchedToArticles.ForEach(entry => entry.Value.Remove(matchedSymbol));
					LinkArticle(matchedSymbol, matchedArticle);
					Progress.AppendLogLine(Language.Language.GetLang("LANG_FOUND_ONE_LINKING_OK"));
				}
				else {
					Progress.AppendLogLine(Language.Language.GetLang("LANG_FOUND_LINKING_FAILED").FormatWith(match.Value.Count));
				}
			}

			// One commit covers every link made in the loop.
			trans.CommitWithChecks(data.Document);

			// Progress finishes only after the reload has rebuilt the lists.
			LoadDataAsync(() => {
				Progress.AppendLogLine(Language.Language.GetLang("LANG_FINISHED"));
				Progress.SetProgressDone();
				SyncAllCommand.RaiseCanExecuteChanged();
			});
		}

		/// <summary>
		/// Set from the worker thread inside LoadData, so its change notification comes from that
		/// thread.
		/// </summary>
		public bool IsLoading
		{
			get
			{
				return isLoading;
			}
			set
			{
				isLoading = value;
				Notify("IsLoading");
			}
		}

		public void Loaded(object param) {
			// The first load; DataLoaded then restores selections passed in from outside.
			LoadDataAsync(DataLoaded);
		}

		/// <summary>
		/// Runs on the UI thread after a load. It reselects the symbol and article given by the
		/// caller, and points the current symbol selection at the new view model instances that the
		/// load created.
		/// </summary>
		private void DataLoaded() {
			if (SelectedRevitFamilySymbol != null) {
				// Matched by UniqueId because the list holds new wrapper objects after each load.
				var firstSymbolViewModel = FamilySymbols.FirstOrDefault(f => f.UniqueId == SelectedRevitFamilySymbol.UniqueId);
				if (firstSymbolViewModel != null) {
					SelectedFamilySymbol = firstSymbolViewModel;
				}
			}

			if (selectedFamilySymbol != null) {
				var firstSymbolViewModel = selectedFamilySymbol.Element;
				// Clearing first makes sure the setter raises a change even if the same symbol is
				// found again; if the symbol is now linked, the selection stays null.
				SelectedFamilySymbol = null;
				SelectedFamilySymbol = FamilySymbols.FirstOrDefault(s => s.UniqueId == firstSymbolViewModel.UniqueId);
				OnPropertyChanged("SelectedFamilySymbol");
			}

			// The bound collection is cleared and then holds only the stored item.
			if (SelectedArticleId != 0) {
				// If the stored article is not in the unlinked list, the current selection is
				// kept.
				var firstArticle = articles.FirstOrDefault(a => a.Id == SelectedArticleId);
				if (firstArticle != null) {
					selectedArticles.Clear();
					selectedArticles.Add(firstArticle);
				}
			}
		}

		public void Dispose() {
			// Cancelling stops a pending UI continuation, so a load finishing after Dispose does
			// not rebuild the lists.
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
		/// Writes the link key from the article into the element and then pulls the article's
		/// values into Revit; nothing is pushed back to the database. Callers must have a
		/// transaction open, since both steps change the document.
		/// </summary>
		private bool LinkArticle(Element element, Article article) {
			EnsureSharedParametesAreCreated(element);
			var linkedItem = new RevitElementType(element);
			var duplicatedGaltenixItems = syncResult?.DuplicateGaltenix;
			// Duplicates from the last match are passed so key writing can take them into account;
			// before any load both are null.
			if (linker.WriteKeyData(article, linkedItem, duplicatedGaltenixItems, syncResult?.DuplicateExternalApplication)) {
				var configMerged = multiConfigState.GetMergedConfig(linkedItem);
				var manager = new RevitElementTypeSyncManager(configMerged);
				manager.SyncItemData(article, linkedItem, pushToExternalApplication: !article.IsReadOnly(ProjectBase.CurrentInstance.CurrentUser), pushToGaltenix: false);
				return true;
			}

			return false;
		}

		/// <summary>
		/// To avoid automapping of Revit parameters to galteNix dynamic attributes they must be created forehand.
		/// </summary>
		/// <param name="element">The element which is going to be linked.</param>
		private void EnsureSharedParametesAreCreated(Element element) {
			// The matching configuration's type parameters are created with no category on every
			// call, before the per-category memo is checked.
			attributeConfigurationForMatching.CreateTypeSharedParameters(null, data.Document);
			var category = element.Category;

			var configMerged = multiConfigState.GetMergedConfig(new RevitElementType(element));

			// Element types get type parameters and all other elements, such as materials, get
			// instance parameters, each remembered per category.
			if (element is ElementType) {
				if (categoryTypeParametersCreated.Contains(category)) {
					return;
				}

				configMerged.CreateTypeSharedParameters(category, data.Document);
				categoryTypeParametersCreated.Add(category);
			}
			else {
				if (categoryInstanceParametersCreated.Contains(category)) {
					return;
				}

				configMerged.CreateInstanceSharedParameters(category, data.Document);
				categoryInstanceParametersCreated.Add(category);
			}
		}

		/// <summary>
		/// Images are exported only when adding images is on, the user has Write rights, and at
		/// least one image source is chosen.
		/// </summary>
		private bool ShouldSyncImages() {
			if (!ExporterOptions.AddImage) {
				return false;
			}

			if (ProjectBase.CurrentInstance.CurrentUser.EquipmentRights != PermissionLevel.Write) {
				return false;
			}

			return ExporterOptions.GenerateNew3DView || ExporterOptions.UploadExisting2DViews || ExporterOptions.UploadExisting3DViews || ExporterOptions.UploadExistingElevationViews;
		}

		private bool ShouldImportOccurrences() {
			return ExporterOptions.ImportOccurrences;
		}

		/// <summary>
		/// Occurrences can be imported only for element types whose article passes the permission
		/// check.
		/// </summary>
		private bool CanImportOccurrences(ILinkedItem<RevitElementType, Article> linkedItem) {
			var extElem = linkedItem.ExternalElement.RevitElement;
			return extElem is ElementType && CanModifyOccurrencesOfItem(linkedItem.GaltenixItem);
		}

		/// <summary>
		/// True only when both the current user's equipment rights and the item's own permission
		/// are at or below ReadAndAdd in the PermissionLevel order.
		/// </summary>
		private bool CanModifyOccurrencesOfItem(Article item) {
			bool UserPermCheck() =>
				ProjectBase.CurrentInstance.CurrentUser.EquipmentRights <= PermissionLevel.ReadAndAdd;

			bool ArticleItemPermCheck() => item.UserPermission <= PermissionLevel.ReadAndAdd;

			return UserPermCheck() && ArticleItemPermCheck();
		}

		private bool ShouldDeleteNotLinkedOccurrences() {
			return ExporterOptions.DeleteNotLinkedOccurrences;
		}

		/// <summary>
		/// Syncs one pair from the article into Revit using the merged configuration of that
		/// element, after reloading the article's dependent attributes.
		/// </summary>
		private void Sync(ILinkedItem<RevitElementType, Article> item) {
			var externalElementType = new RevitElementType(item.ExternalElement.RevitElement);
			var configMerged = multiConfigState.GetMergedConfig(item.ExternalElement);
			var manager = new RevitElementTypeSyncManager(configMerged);
			var itemToSync = ReloadDependentAttributes(item.GaltenixItem);

			manager.SyncItemData(itemToSync, externalElementType, pushToExternalApplication: !item.GaltenixItem.IsReadOnly(ProjectBase.CurrentInstance.CurrentUser), pushToGaltenix: false);
		}

		/// <summary>
		/// Lists the items once and derives the image state and occurrence flag for the dialog. The
		/// action is passed to the dialog, which decides when it runs.
		/// </summary>
		private void ShowConfiguration(
			Action okAction,
			IEnumerable<LinkedItemBase<RevitElementType, Article>> items,
			bool shouldImportOccurrences,
			bool showUploadFamilySymbolChkBox) {
			// Makes sure the sequence is listed only once, since it is read twice below.
			items = items.EnumeratedAndVerified(nameof(items));

			var linkedItemState = CheckIfImagesCanBeExtracted(items);
			var anyCanImportOccurrences = CanImportOccurrences(items);

			ConfigurationViewModel.Show(ExporterOptions, AttributeConfigurationForMatching.Name, linkedItemState, shouldImportOccurrences, anyCanImportOccurrences, showUploadFamilySymbolChkBox, okAction);
		}

		/// <summary>
		/// Opens the link status window with the matcher and element types from the last load;
		/// articles are compared by their Id, Name and Number ids.
		/// </summary>
		private void ShowLinkStatus() {
			var mapper = ItemPropertyMapperFactory.Create<Article>();

			var matchers = new[] {
				mapper.GetProperty(x => x.Id).StringId,
				mapper.GetProperty(x => x.Name).StringId,
				mapper.GetProperty(x => x.Number).StringId
			}.ToList();
			
			var win = new SyncFilterResultViewModelBase<RevitElementType, Article>(
				AttributeConfigurationForMatching,
				matcher,
				externalElements,
				DbItemMapperBuilder.Create<Article>(),
				matchers,
				new List<string> {
					FamilySymbolNameAttributeDefinition.RevitFamilysymbolName,
					FamilySymbolFamilyNameAttributeDefinition.RevitFamilysymbolFamilyName
				},
				externalManager,
				"FamilyTypeToItem",
				null,
				"Revit",
				articleColumnBuilderFactory,
				statusExternalOnlyColumnBuilderFactory,
				false
			);

			DialogServiceBase.CommonDialogService.ShowDialog<SyncFilterResultWindow>(this, win);
		}

		/// <summary>
		/// Reports whether the Revit side of the pairs can supply images, which only family symbols
		/// can. Example: two family symbols and one material give SomeHaveImages; an empty set
		/// gives AllHaveImages.
		/// </summary>
		private LinkedItemState CheckIfImagesCanBeExtracted(IEnumerable<LinkedItemBase<RevitElementType, Article>> itemsToLink) {
			itemsToLink = itemsToLink.EnumeratedAndVerified(nameof(itemsToLink));

			if (!itemsToLink.All(x => x.ExternalElement.RevitElement is FamilySymbol)) {
				return !itemsToLink.Any(x => x.ExternalElement.RevitElement is FamilySymbol)
					? LinkedItemState.NoneHaveImages
					: LinkedItemState.SomeHaveImages;
			}
			return LinkedItemState.AllHaveImages;
		}

		private bool CanImportOccurrences(IEnumerable<LinkedItemBase<RevitElementType, Article>> itemsToLink) {
			// True for an empty set; otherwise every article must pass the permission check.
			return itemsToLink.All(x => CanModifyOccurrencesOfItem(x.GaltenixItem));
		}

		/// <summary>
		/// Opens the category selector, then re-reads the categories from the document whatever the
		/// dialog returned, and reloads the data.
		/// </summary>
		private void OpenCategoryDialog(object param) {
			var windowModel = new FamilyCategorySelectorViewModel(data);
			DialogServiceBase.CommonDialogService.ShowDialog<View.MultipleSelectorWindow>(this, windowModel);

			categories = RevitExternalArticleAttributeManager.GetDefaultCategories(data);
			externalManager.Categories = categories;
			categoryCache.Refresh(data);
			LoadDataAsync();
		}

		/// <summary>
		/// Loads all ToBeModeled articles with the attributes needed by the configurations, by the
		/// visible columns of both grids, by the family-file fields and by the main level used for
		/// grouping. Needs multiConfigState, so it runs only after LoadData has set it.
		/// </summary>
		private IEnumerable<Article> GetArticles() {
			var mapper = new DbItemMapperBuilder<Article>();

			// The classification builder contributes the attributes for the linked grid's
			// classification columns; the article builder adds those of both grids.
			var loadAttributes = classificationEntryColumnBuilder
				.GetAttributesForColumnDefinitions(LinkedArticleColumns.ColumnCollection).ToList();
			var articleColumnAttributes = articleColumnBuilder.GetAttributesForColumnDefinitions(ArticleColumns.ColumnCollection);
			var linkedArticleColumnAttributes = articleColumnBuilder.GetAttributesForColumnDefinitions(LinkedArticleColumns.ColumnCollection);
			loadAttributes.AddRange(articleColumnAttributes);
			loadAttributes.AddRange(linkedArticleColumnAttributes);

			mainLevelDef = ItemPropertyMapperFactory.Create<Article>()
				.GetPropertyRecursiveById("afs_1");

			var galtenixArticles = mapper.Filter(w => w.Where(article => article.ToBeModeled)
			                                         .IsTrue())
				.WithAttributes(multiConfigState.GetConfigAttributesToLoad())
				.WithAttributes(loadAttributes)
				.WithAttributes(new[] { GetHasRevitFamilyFileAttributeDefinition(), GetRevitFamilyFileIdAttributeDefinition() })
				.WithAttributes(new[] { mainLevelDef }).Get().AsList();

			return galtenixArticles;
		}

		/// <summary>
		/// Runs the full load on the UI thread under a wait cursor, with no task and no post-load
		/// action.
		/// </summary>
		private void ReloadArticlesNoAsync() {
			using (new WaitCursor()) {
				LoadDataUpdateUi(LoadData());
			}
		}

		private AttributeDefinition GetHasRevitFamilyFileAttributeDefinition() {
			var articleMapper = (ArticleMapper) DbItemMapperManager.GetInstance<Article>();
			return articleMapper.GetHasRevitFamilyFileAttributeDefinition();
		}

		private AttributeDefinition GetRevitFamilyFileIdAttributeDefinition() {
			var articleMapper = (ArticleMapper) DbItemMapperManager.GetInstance<Article>();
			return articleMapper.GetRevitFamilyFileIdAttributeDefinition();
		}

		/// <summary>
		/// LoadData runs on a thread pool task, and the list rebuild plus the optional action run
		/// on the caller's synchronization context. It must therefore be called from the UI thread.
		/// Faults in either step go to ReportTaskException; cancellation skips the UI step.
		/// </summary>
		private void LoadDataAsync(Action postDataLoadAction = null) {
			var loadingTask = Task.Factory.StartNew(LoadData, canceller.Token);
			loadingTask.ContinueWith(ReportTaskException.ReportException, TaskContinuationOptions.OnlyOnFaulted);
			var task = loadingTask.ContinueWith(t => {
				LoadDataUpdateUi(t.Result);
				postDataLoadAction?.Invoke();
			}, canceller.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
			task.ContinueWith(ReportTaskException.ReportException, TaskContinuationOptions.OnlyOnFaulted);
		}

		/// <summary>
		/// Fetches the configuration state before the articles, because GetArticles depends on it.
		/// IsLoading is reset in the finally block even when the query throws.
		/// </summary>
		private IEnumerable<Article> LoadData() {
			try {
				IsLoading = true;

				multiConfigState = multiConfigStateProvider.Retrieve(externalManager, userSelectedAttributeConfigurations);

				return GetArticles();
			}
			finally {
				IsLoading = false;
			}
		}

		/// <summary>
		/// Rebuilds the linker, the matcher and the three lists from a fresh match of the articles
		/// against the element types of the current categories. It expects multiConfigState from
		/// LoadData and must run on the UI thread.
		/// </summary>
		private void LoadDataUpdateUi(IEnumerable<Article> articles) {
			MultipleConfigurationsInUse = multiConfigState.CalculateNumbersOfConfigsInUse;
			Notify(() => MultipleConfigurationsInUse);
			linker = new RevitArticleSyncManager(attributeConfigurationForMatching);
			matcher = new Matcher<RevitElementType, Article>(attributeConfigurationForMatching);
			externalElements = RevitUtils.GetElementTypes(data.Document, categories)
				.Select(element => new RevitElementType(element)).ToList();
			// The match splits the input into linked pairs, element types with no article, and
			// articles with no element type.
			syncResult = matcher.SyncMatch(articles, externalElements, false);
			linkedArticles = new ObservableCollection<LinkedItemBase<RevitElementType, Article>>(syncResult.Linked);
			symbols = new ObservableCollection<FamilySymbolViewModel>(syncResult.AllOnlyExternalApplication.Select(o => new FamilySymbolViewModel(o.RevitElement)));
			this.articles = new ObservableCollection<Article>(syncResult.AllOnlyGaltenix);

			// Assigning through the properties installs the filters on the views of the new
			// collections, which start without a filter.
			if (!string.IsNullOrEmpty(articleFilter)) {
				ArticleFilter = articleFilter;
			}

			if (!string.IsNullOrEmpty(familySymbolsFilter)) {
				FamilySymbolsFilter = familySymbolsFilter;
			}

			// Element types are grouped by category and sorted by category, family and type name.
			var view = CollectionViewSource.GetDefaultView(symbols);
			view.GroupDescriptions.Add(new PropertyGroupDescription("CategoryName"));
			view.SortDescriptions.Add(new SortDescription("CategoryName", ListSortDirection.Ascending));
			view.SortDescriptions.Add(new SortDescription("FamilyName", ListSortDirection.Ascending));
			view.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));

			view = CollectionViewSource.GetDefaultView(this.articles);
			// Articles are grouped by their main level value and sorted by number.
			view.GroupDescriptions.Add(new ParametricItemValueGroupDescription(mainLevelDef));
			view.SortDescriptions.Add(new SortDescription("Number", ListSortDirection.Ascending));

			view = CollectionViewSource.GetDefaultView(linkedArticles);
			view.SortDescriptions.Add(new SortDescription("GaltenixItem.Number", ListSortDirection.Ascending));
			Notify(() => Articles);
			Notify(() => FamilySymbols);
			Notify(() => LinkedArticles);
			Notify(() => ShowDuplicatedWarning);
			SyncAllCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Shows the configuration dialog for the selected pairs; occurrence import is offered when
		/// at least one of them allows it, and the upload option is shown.
		/// </summary>
		public void StartSyncSelected(object param) {
			ShowConfiguration(SyncSelected,
				SelectedLinkedArticles.ToList(),
				SelectedLinkedArticles.Any(x => CanImportOccurrences(x)),
				showUploadFamilySymbolChkBox: true);
		}

		/// <summary>
		/// Syncs the selected pairs in one transaction: optionally downloads families and material
		/// templates, re-imports families, syncs values and imports occurrences. Uploads and image
		/// export follow after the transaction. A failed occurrence import rolls back all of it.
		/// </summary>
		private void SyncSelected() {
			FamilyLibraryService FamilyLibraryService() =>
				this.FamilyLibraryService();

			Scenarios.StartNewSystemComponentsScenario(data);
			// The family service is created lazily, so it is only built when downloading or
			// uploading.
			var familyLibrary = new Lazy<FamilyLibraryService>(FamilyLibraryService);
			const string templateFileName = "MaterialLibrary.rvt";

			// The key attribute is checked only when family files move, because only those paths
			// need it.
			if (ExporterOptions.DownloadFamilyFiles || ExporterOptions.UploadFamilyFiles) {
				var articleKeyAttribute = AttributeConfigurationForMatching.ExternalAttributeKeyDefinition;
				if (articleKeyAttribute.IsInvalidForSystemFamilyTypeSync()) {
					messageBoxService.Error(string.Format(Language.Language.GetLang("LANG_USER_ERROR_UPLOAD_GLOBAL_ID"), articleKeyAttribute.Label));
					return;
				}
			}

			var successful = false;
			try {
				successful = RevitTaskExecutor.ExecuteInTransaction(Language.Language.GetLang("LANG_SYNC_WITH_GALTENIX").FormatWith(SelectedLinkedArticles.First().ExternalElement.Label + (SelectedLinkedArticles.Count > 1 ? ", ..." : string.Empty)),
					tr => {
						// The occurrence importer gets one element per category.
						var distinctElements = SelectedLinkedArticles.Select(x => x.ExternalElement)
							.DistinctBy(x => x.CategoryId);

						var itemOccurrencesImporter = ImportItemOccurrencesFactory.Create(data, distinctElements, ShouldDeleteNotLinkedOccurrences());
						itemOccurrencesImporter.CmdExecuted += res => Progress.AdvanceProgress();
						SelectedLinkedArticles.ForEach(link => EnsureSharedParametesAreCreated(link.ExternalElement.RevitElement));
						// Only element types get a preview; an occurrence preview is built when
						// the options and permissions allow it.
						var previews = SelectedLinkedArticles.Where(x => x.ExternalElement.RevitElement is ElementType).Select(linkedItem =>
							new {
								linkedItem,
								ImportOccurrences =
									ShouldImportOccurrences() && CanImportOccurrences(linkedItem) ? Maybe.AThing(itemOccurrencesImporter.GetPreview(linkedItem.ExternalElement.UniqueId, linkedItem.GaltenixItem.Id)) : Maybe<IImportPreview>.Nothing
							}
						).ToList();

						// One step per preview plus one per occurrence command. For example, two
						// element types, one of them with a three-command preview, give 2 + 3 = 5
						// steps.
						var total = 0;
						foreach (var preview in previews) {
							total++;
							total += preview.ImportOccurrences.Take(op => op.Commands).Else(Enumerable.Empty<ICommandRequest>).Sum(cmd => 1);
						}
						Progress.StartProgress(total);

						var results = new List<ImportResult>();
						IList<ArticleFile> linked = null;
						var materials = SelectedLinkedArticles.Where(i => i.ExternalElement.RevitElement is Material).ToList();
						if (ExporterOptions.DownloadFamilyFiles) {
							Progress.AppendLog("Downloading families ");
							linked = familyLibrary.Value.DownloadFamilyFiles(SelectedLinkedArticles.Select(x => x.GaltenixItem), Progress.AppendLog, Progress);
							// A downloaded file with the material template name means the selected
							// materials are replaced from that template before syncing.
							var materialTemplate = linked.SingleOrDefault(f => f.Name == templateFileName);
							if (materialTemplate != null) {
								materials = ReplaceMaterials(materialTemplate, materials);
							}
							Progress.AppendLogLine(string.Empty);
						}

						materials.ForEach(m => Sync(m));
						foreach (var preview in previews) {
							var item = preview.linkedItem;
							IEnumerable<ILinkedItem<RevitElementType, Article>> linkedItemByFamilyImport = new[] { preview.linkedItem };
							if (ExporterOptions.DownloadFamilyFiles) {
								// The key updater stays disabled while families are imported; the
								// finally block turns it back on.
								ClearKeyUpdater.Disable = true;
								var family = GetFileForArticle(item.GaltenixItem, linked);

								if (family != null) {
									IEnumerable<Element> result;
									if (familyLibrary.Value.ImportFamily(family.TempPath, item.GaltenixItem, out result,
										new ObserverCallback<string>(s => Progress.AppendLogLine(s)),
										item.ExternalElement)) {
										var importedArticles = previews.Select(x => x.linkedItem.GaltenixItem);
										var elements = result.Select(elementType => {
											var value = new RevitElementType(elementType);
											return value;
										});
										// Imported elements are matched again against all
										// previewed articles, and only the pairs found are synced
										// in place of the original pair.
										var newMatch = matcher.SyncMatch(importedArticles, elements, false);
										linkedItemByFamilyImport = newMatch.Linked;

										if (!linkedItemByFamilyImport.Any()) {
											Progress.AppendLogLine("No matches was found. This is probably not what you wanted!!");
										}
									}
									else {
										Progress.AppendLogLine($"No families found to import for {item.GaltenixItem.NumberAndName}");
									}
								}
							}
							foreach (var linkedItem in linkedItemByFamilyImport) {
								Sync(linkedItem);
							}

							Progress.AdvanceProgress();
							// The importer's result has two levels: no outer value means failure,
							// and the whole transaction is rolled back; an inner value is a result
							// to collect.
							if (preview.ImportOccurrences.HasValue) {
								var result = itemOccurrencesImporter.Execute(preview.ImportOccurrences.Value);
								if (!result.HasValue) {
									tr.RollBack();
									return;
								}

								if (result.Value.HasValue) {
									results.Add(result.Value.Value);
								}

								// The log shows the summary of all results collected so far.
								Progress.AppendLogLine(ImportResultConverter.GetCompleteResultAsString(results));
							}

						}

						// When nothing was logged and no upload follows, the progress window
						// closes silently.
						if (string.IsNullOrEmpty(Progress.Log) && !ExporterOptions.UploadFamilyFiles) {
							Progress.CloseProgress();
							return;
						}

						Progress.AppendLogLine(Language.Language.GetLang("LANG_FINISHED"));
						Progress.SetProgressDone();
					}, data);
			} finally {
				ClearKeyUpdater.Disable = false;
			}

			if (!successful) {
				Progress.ReportError("Sync with galtenix failed");
			}

			// Uploading runs after the transaction; a failed upload returns early and skips image
			// export and finishing the progress.
			if (ExporterOptions.UploadFamilyFiles) {
				var elements = SelectedLinkedArticles.Select(x =>
					new ToBeUploadedElement {
						ModeledItem = x.ExternalElement.RevitElement,
						PlannedItem = x.GaltenixItem
					});
				var uploadSuccessful = familyLibrary.Value.UploadAll(elements, s => Progress.AppendLogLine(s));
				if (!uploadSuccessful) {
					Progress.ReportError("Failed to upload family file");
					return;
				}
			}

			if (ShouldSyncImages()) {
				var exporter = new FamilyImageExporter();
				exporter.Export(SelectedLinkedArticles.ToList(), ExporterOptions, data.Document);
			}

			Progress.SetProgressDone();

			// To avoid deleting parameters later to avoid seeing parameters with article number
			// If matched to revit types
			if (ExporterOptions.DownloadFamilyFiles) {
				LoadDataAsync();
			}
		}

		/// <summary>
		/// Opens the downloaded material template from the temp folder and imports the materials
		/// that match the selected articles into the current document. It then re-matches them and
		/// points the selected pairs at the imported materials. The template document is closed
		/// without saving even when an error occurs.
		/// </summary>
		private List<LinkedItemBase<RevitElementType, Article>> ReplaceMaterials(File materialFile, List<LinkedItemBase<RevitElementType, Article>> linkedMaterialsToSync) {
			var materialManager = new MaterialManager(data.Document, new ObserverCallback<string>(s => Progress.AppendLogLine(s)));
			Document materialsDoc = null;
			try {
				Progress.AppendLogLine("Loading Materials document...");
				materialsDoc = data.Document.Application.OpenDocumentFile(System.IO.Path.Combine(FileSystemHelper.GetdPrisatraTempPath(), materialFile.Name));

				var materialsOnDocument = MaterialManager.GetAllMaterials(materialsDoc);
				var initialMatch = matcher.SyncMatch(linkedMaterialsToSync.Select(x => x.GaltenixItem), materialsOnDocument.Select(m => new RevitElementType(m)), false);

				// Only materials that matched a selected article are imported.
				var newElements = materialManager.ImportMaterials(materialsDoc, initialMatch.Linked.Select(l => l.ExternalElement.RevitElement).OfType<Material>());
				var matchedMaterials = matcher.SyncMatch(linkedMaterialsToSync.Select(x => x.GaltenixItem), newElements.Select(m => new RevitElementType(m)), false);
				var linkedMaterials = matchedMaterials.Linked;
				foreach (var linkedMaterial in linkedMaterials) {
					var updateMaterial = SelectedLinkedArticles.FirstOrDefault(l => l.GaltenixItem.Equals(linkedMaterial.GaltenixItem));
					if (updateMaterial != null) {
						updateMaterial.ExternalElement = linkedMaterial.ExternalElement;
					}
				}

				return linkedMaterials.ToList();
			}
			finally {
				materialsDoc?.Close(saveModified: false);
			}
		}

		/// <summary>
		/// Returns the file whose id equals the article's family-file id, or null when the value is
		/// not an int or no file has that id.
		/// </summary>
		private ArticleFile GetFileForArticle(Article article, IEnumerable<ArticleFile> files) {
			var articleMapper = (ArticleMapper) DbItemMapperManager.GetInstance<Article>();
			var associationAttributeDefinition = articleMapper.GetRevitFamilyFileIdAttributeDefinition();
			int? fileId = article.GetValue(associationAttributeDefinition) as int?;
			return files.FirstOrDefault(f => f.Id == fileId);
		}

		/// <summary>
		/// Builds a new service on each call, using the matching configuration and showing errors
		/// through the SQL error handler.
		/// </summary>
		private FamilyLibraryService FamilyLibraryService() {
			var errorHandler = new SqlExecuter(ErrorHandling.ShowError);
			var configMerged = AttributeConfigurationForMatching;
			return new FamilyLibraryService(data, configMerged, errorHandler, Progress);
		}

		/// <summary>
		/// Matches a selection option to the current configuration by name; options without a
		/// configuration never match.
		/// </summary>
		private bool IsCurrentConfigurationOption(AttributeConfigurationSelectionOption o) => o.Configuration != null && o.Configuration.Name == AttributeConfigurationForMatching.Name;

		/// <summary>
		/// Wraps an element for the symbol list; CreateArticleInGaltenix uses IsSelected to find
		/// the checked rows.
		/// </summary>
		public class FamilySymbolViewModel : ViewModelBase {

			private readonly Element element;

			public FamilySymbolViewModel(Element element) {
				this.element = element;
			}

			public string Name
			{
				get
				{
					return element.Name;
				}
			}

			public string FamilyName
			{
				get
				{
					// Materials have no family, so their material category is shown instead; other
					// elements read the symbol's family name parameter, or an empty string.
					var material = element as Material;
					if (material != null) {
						return material.MaterialCategory;
					}

					return element.get_Parameter(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM).AsString() ?? string.Empty;
				}
			}

			public string CategoryName
			{
				get
				{
					return element.Category.Name;
				}
			}

			public string UniqueId
			{
				get
				{
					return element.UniqueId;
				}
			}

			public Element Element
			{
				get
				{
					return element;
				}
			}

			public bool IsSelected { get; set; }
		}

		/// <summary>
		/// Holds the two attribute lists shown by the auto-link dialog and the pair the user picks.
		/// </summary>
		public class AutoSyncViewModel : ViewModelBase {

			public IList<DbAttributeDefinition> GaltenixAttributes { get; set; }

			public DbAttributeDefinition SelectedGaltenixAttribute { get; set; }

			public IList<IExternalAttributeDefinition> RevitAttributes { get; set; }

			public IExternalAttributeDefinition SelectedRevitAttribute { get; set; }

		}
	}

}
