/*
 * Pairs Revit element types in the open document with galteNix articles whose "to_be_drawn" flag
 * is true, and lets the user link, unlink and sync those pairs. Init fetches the articles,
 * rebuilds the selected attribute configuration, runs a sync match, and rebuilds the three bound
 * collections (linked pairs, unlinked family types, unlinked articles) along with their grouping
 * and sorting. The commands run inside Revit transactions that end with
 * RevitUtils.CommitWithChecks. Afterwards they either edit those collections in place or call Init
 * again. The commands share the sync manager and match result from the latest Init, the active
 * category list and the set of categories whose shared parameters already exist in this session.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;
using Torvoza.MVVM;
using Torvoza.Wpf;
using Torvoza.Wpf.Controls;
using System.Windows.Data;
using Transaction = Autodesk.Revit.DB.Transaction;

namespace Torvoza.Galtenix.Revit.ViewModel
{
	public class ArticleSyncViewModel : ViewModelBase, IDisposable
	{
		#region Properties
		
		public ObservableCollection<Article> Articles { get { return articles; } }

		public ObservableCollection<FamilySymbolViewModel> FamilySymbols { get { return symbols; } }

		public ObservableCollection<LinkedItemBase<RevitElementType, Article>> LinkedArticles { get { return linkedArticles; } }

		/// <summary>
		/// The setter raises no change notification; SetShowProgress raises it together with
		/// HideProgress, ProgressValue and ProgressMaxValue.
		/// </summary>
		public bool ShowProgress { get; set; }
		public bool HideProgress { get { return !ShowProgress; } }

		public int ProgressValue { get; set; }

		public int ProgressMaxValue { get; set; }

		public string AutoSyncLog { get; set; }

		public DelegateCommand CreateLinkedArticle { get; set; }

		public DelegateCommand SyncSelectedCommand { get; set; }

		public DelegateCommand SyncAllCommand { get; set; }

		public DelegateCommand UnLinkCommand { get; set; }

		public DelegateCommand CloseCommand { get; set; }

		public DelegateCommand AutoLinkCommand { get; set; }

		public DelegateCommand LoadedCommand { get; set; }

		public DelegateCommand CategoriesCommand { get; set; }

		public DelegateCommand SelectAttributeConfigurationCommand { get; set; }

		public DelegateCommand CloseAutoLink { get; set; }

		public DelegateCommand CreateArticleInGaltenixCommand { get; set; }

		public DelegateCommand GetArticlesCommand { get; set; }

		/// <summary>
		/// The setter installs a predicate on the default view of whatever collection the articles
		/// field holds at that moment. Init creates a new collection, and that collection's view
		/// has no filter until this property is set again.
		/// </summary>
		public string ArticleFilter
		{
			get { return articleFilter; }
			set
			{
				articleFilter = value;
				var view = CollectionViewSource.GetDefaultView(articles);
				view.Filter = o =>
				{
					var article = o as Article;
					// The name test ignores case under the current culture, while the number test
					// uses plain Contains and so stays case-sensitive.
					return article.Name.Contains(articleFilter, StringComparison.CurrentCultureIgnoreCase) || article.Number.Contains(articleFilter);
				};
			}
		}

		public FamilySymbolViewModel SelectedFamilySymbol
		{
			get { return selectedFamilySymbol; }
			set
			{
				// Linking needs both a family type and an article, so each selection change
				// re-evaluates CreateLinkedArticle.
				selectedFamilySymbol = value; OnPropertyChanged("SelectedFamilySymbol"); CreateLinkedArticle.RaiseCanExecuteChanged();
			}
		}

		/// <summary>
		/// The setter raises no PropertyChanged; Loaded raises it explicitly after reselecting.
		/// </summary>
		public Article SelectedArticle { get { return selectedArticle; } set { selectedArticle = value; CreateLinkedArticle.RaiseCanExecuteChanged(); } }

		/// <summary>
		/// Loaded uses this id to reselect an article; 0 means no article to reselect.
		/// </summary>
		public int SelectedArticleId { get; set; }

		public LinkedItemBase<RevitElementType, Article> SelectedLinkedArticle
		{
			get { return selectedLinkedArticle; }
			set { selectedLinkedArticle = value; UnLinkCommand.RaiseCanExecuteChanged(); SyncSelectedCommand.RaiseCanExecuteChanged(); }
		}

		/// <summary>
		/// Assigning a non-null configuration reloads everything through Init; null only stores the
		/// value, and later calls that dereference it would fail.
		/// </summary>
		public AttributeConfiguration SelectedAttributeConfiguration
		{
			get { return selectedAttributeConfiguration; }
			set
			{
				selectedAttributeConfiguration = value;

				if (value != null)
				{
					Init();
				}
			}
		}

		public GridListViewColumnDefinitionCollection ArticleColumns { get; private set; }

		public IGridListViewSaver ArticleListSaver { get; private set; }

		#endregion

		#region Fields

		private readonly IRevitCommandData data;
		private IList<Category> categories;
		/// <summary>
		/// Categories for which LinkArticle has already created type shared parameters, so repeated
		/// links in one category create them once per instance.
		/// </summary>
		private readonly IList<Category> categoriesParameterCreated;
		private RevitExternalArticleAttributeManager externalManager;
		private readonly AttributeDefinitionGridListColumnBuilder listbuilder;
		private RevitSyncManager<RevitElementType, Article> syncronizer;
		/// <summary>
		/// Match result from the latest Init, handed to WriteKeyData when a single pair is linked.
		/// </summary>
		private SyncMatchResultBase<RevitElementType, Article> syncResult;
		private ObservableCollection<Article> articles;
		private ObservableCollection<FamilySymbolViewModel> symbols;
		private ObservableCollection<LinkedItemBase<RevitElementType, Article>> linkedArticles;
		private FamilySymbolViewModel selectedFamilySymbol;
		private Article selectedArticle;
		private LinkedItemBase<RevitElementType, Article> selectedLinkedArticle;
		private string articleFilter;
		private AttributeConfiguration selectedAttributeConfiguration;
		/// <summary>
		/// True while AutoLink runs; it blocks CloseAutoLink so the shared progress panel cannot be
		/// hidden mid-run.
		/// </summary>
		private bool linkRunning;

		#endregion

		#region Constructors

		public ArticleSyncViewModel(IRevitCommandData data, AttributeConfiguration articleAttributeConfiguration)
		{
			this.data = data;
			CreateLinkedArticle = new DelegateCommand(LinkArticle, CanLinkArticleExecute);
			CloseCommand = new DelegateCommand(o => Close());
			UnLinkCommand = new DelegateCommand(UnLinkArticle, CanUnLinkArticle);
			SyncAllCommand = new DelegateCommand(SyncAll, CanSyncAll);
			SyncSelectedCommand = new DelegateCommand(SyncSelected, CanSyncSelected);
			AutoLinkCommand = new DelegateCommand(AutoLink);
			LoadedCommand = new DelegateCommand(Loaded);
			CategoriesCommand = new DelegateCommand(OpenCategoryDialog);
			SelectAttributeConfigurationCommand = new DelegateCommand(SelectAttributeConfiguration);
			CreateArticleInGaltenixCommand = new DelegateCommand(CreateArticleInGaltenix, param => CSProject.CurrentInstance.CurrentUser.EquipmentRights == 1);
			GetArticlesCommand = new DelegateCommand(o => Init());
			// Closes the panel that AutoLink leaves open to show its log, and refreshes SyncAll
			// since the link count may have changed.
			CloseAutoLink = new DelegateCommand(a =>
			{
				SetShowProgress(false);
				SyncAllCommand.RaiseCanExecuteChanged();
			}, p => !linkRunning);

			// The category list must exist before the external manager is created, because the
			// manager takes it as an argument.
			categories = RevitExternalArticleAttributeManager.GetDefaultCategories(data);
			categoriesParameterCreated = new List<Category>();
			externalManager = new RevitExternalArticleAttributeManager(data, categories);
			selectedAttributeConfiguration = articleAttributeConfiguration;

			listbuilder = new AttributeDefinitionGridListColumnBuilder(CSProject.CurrentInstance.ArticleBuilder);
			listbuilder.SetDefaultColumn("article_func_no", 80);
			listbuilder.SetDefaultColumn("name", 120);
			ArticleColumns = listbuilder.GetColumnDefinitions();
			ArticleListSaver = new GridListViewRegistrySaver("LinkFFEArticleWindow", CSProject.CurrentInstance);
			ArticleListSaver.Load(ArticleColumns);

			// Init has to run after externalManager, listbuilder and the configuration are set,
			// since GetArticles and the match read all three.
			Init();

			ShowProgress = false;
		}

		#endregion

		private void Init()
		{
			// This local shadows the articles field; the field is replaced further down from the
			// match result.
			var articles = GetArticles();

			// The configuration is rebuilt against the external manager before a sync manager is
			// created from it.
			selectedAttributeConfiguration.ReBuild(externalManager);
			syncronizer = new RevitElementTypeSyncManager(selectedAttributeConfiguration);

			// Only element types from the active categories take part, each wrapped as a
			// RevitElementType.
			syncResult = syncronizer.SyncMatch(articles, RevitUtils.GetElementTypes(data.Document, categories).Select(element => new RevitElementType(element, data)), false);

			linkedArticles = new ObservableCollection<LinkedItemBase<RevitElementType, Article>>(syncResult.Linked);

			symbols = new ObservableCollection<FamilySymbolViewModel>(syncResult.AllOnlyExternalApplication.Select(o => new FamilySymbolViewModel(o.RevitElement)));

			// Only unmatched galteNix items that are Articles are kept as link candidates.
			this.articles = new ObservableCollection<Article>(syncResult.AllOnlyGaltenix.OfType<Article>());


			// Each Init creates new collections, so these group and sort descriptions go onto
			// fresh default views and do not accumulate.
			var symbolsview = CollectionViewSource.GetDefaultView(symbols);
			symbolsview.GroupDescriptions.Add(new PropertyGroupDescription("CategoryName"));
			symbolsview.SortDescriptions.Add(new SortDescription("CategoryName", ListSortDirection.Ascending));
			symbolsview.SortDescriptions.Add(new SortDescription("FamilyName", ListSortDirection.Ascending));
			symbolsview.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));

			var articlesView = CollectionViewSource.GetDefaultView(this.articles);
			var cpropertyGroupDescription = new PropertyGroupDescription("MainLevelName");
			articlesView.GroupDescriptions.Add(cpropertyGroupDescription);
			articlesView.SortDescriptions.Add(new SortDescription("Number", ListSortDirection.Ascending));

			// Notifications are needed because the collections were replaced rather than mutated.
			OnPropertyChanged("Articles");
			OnPropertyChanged("FamilySymbols");
			OnPropertyChanged("LinkedArticles");
		}


		#region Commands


		/// <summary>
		/// CanLinkArticleExecute guarantees that both selections are non-null here. The transaction
		/// is committed whether or not linking succeeds; a failed link leaves the lists unchanged.
		/// </summary>
		public void LinkArticle(object param)
		{
			var transaction = RevitUtils.InitializeTransaction(data.Document);
			transaction.Start("Link Family Symbol {0} with galteNix".FormatWith(SelectedFamilySymbol.Name));

			if (LinkArticle(SelectedFamilySymbol.Symbol, SelectedArticle))
			{
				// Moves the pair into the linked list and out of both unlinked lists, mirroring
				// what a new match would give without running Init. The link is built from the
				// selections before they are removed.
				LinkedArticles.Add(new LinkedItemBase<RevitElementType, Article>
				{
					GaltenixItem = SelectedArticle,
					ExternalElement = new RevitElementType(SelectedFamilySymbol.Symbol, data),
					State = LinkedItemStates.Linked
				});
				FamilySymbols.Remove(SelectedFamilySymbol);
				Articles.Remove(SelectedArticle);
			}

			RevitUtils.CommitWithChecks(transaction, data.Document);
			SyncAllCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Shared by the link command and AutoLink. Shared parameters are created at most once per
		/// category; key data is written against the last match result, and item data is synced
		/// only when that write succeeds. The return value reports the key write.
		/// </summary>
		private bool LinkArticle(ElementType symbol, Article article)
		{
			if (!categoriesParameterCreated.Contains(symbol.Category))
			{
				RevitUtils.CreateTypeSharedParameter(SelectedAttributeConfiguration, symbol.Category, externalManager, data.Document);
				categoriesParameterCreated.Add(symbol.Category);
			}

			var revitElement = new RevitElementType(symbol, data);

			if (syncronizer.WriteKeyData(article, revitElement, syncResult))
			{
				syncronizer.SyncItemData(article, revitElement, article.IsEditable, false, false);
				return true;
			}
			return false;

		}


		public bool CanLinkArticleExecute(object param)
		{
			if (SelectedArticle != null && SelectedFamilySymbol != null)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// A fresh sync manager from the selected configuration does the unlink, rather than the
		/// one built by Init.
		/// </summary>
		public void UnLinkArticle(object param)
		{
			var transaction = RevitUtils.InitializeTransaction(data.Document);
			transaction.Start("Unlink Family Symbol {0} from galteNix".FormatWith(SelectedLinkedArticle.ExternalElement.Name));

			var maanger = new RevitElementTypeSyncManager(SelectedAttributeConfiguration);
			maanger.Unlink(SelectedLinkedArticle.GaltenixItem, selectedLinkedArticle.ExternalElement, SelectedLinkedArticle.GaltenixItem.IsEditable);

			RevitUtils.CommitWithChecks(transaction, data.Document);

			// After commit, the article and the element go back to the unlinked lists; the sorted
			// views place the new family type view model correctly.
			articles.Add(SelectedLinkedArticle.GaltenixItem);
			symbols.Add(new FamilySymbolViewModel(SelectedLinkedArticle.ExternalElement.RevitElement));
			linkedArticles.Remove(SelectedLinkedArticle);

			SyncAllCommand.RaiseCanExecuteChanged();
		}

		public bool CanUnLinkArticle(object param)
		{
			return SelectedLinkedArticle != null;
		}

		/// <summary>
		/// Checks run in order: at least one family type is ticked, the new-item dialog is
		/// confirmed, and the document is writable. Only then does a transaction start.
		/// </summary>
		public void CreateArticleInGaltenix(object param)
		{
			if (FamilySymbols.Count(vm => vm.IsSelected) == 0)
			{
				DialogServiceBase.CommonDialogService.ShowMessageBox(this, "You must select one or more Family Types", "Create FF&E item in galteNix", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
				return;
			}


			var vm = new NewArticleViewModel();
			DialogServiceBase.CommonDialogService.ShowDialog<NewArticleView>(this, vm);
			if (!vm.DialogResult)
			{
				return;
			}

			if (data.Document.IsReadOnly)
			{
				System.Windows.MessageBox.Show("The document is currently in a read-only mode. The operation can't be completed", "Error");

				return;
			}

			using (var transaction = RevitUtils.InitializeTransaction(data.Document))
			{
				transaction.Start("Add FF&E item to galteNix");


				foreach (var symbol in FamilySymbols.Where(s => s.IsSelected).Select(o => o.Symbol))
				{
					var revitElement = new RevitElementType(symbol, data);
					// Each ticked family type gets its own new article, saved with the level and
					// responsibility chosen in the dialog before the Revit side is touched.
					var article = CSProject.CurrentInstance.ArticleBuilder.CreateNewItem();
					article.Level = vm.SelectedLevel;
					article.Responsibility = vm.SelectedResponsibility;
					article.Save();

					RevitUtils.CreateTypeSharedParameter(SelectedAttributeConfiguration, symbol.Category, externalManager, data.Document);

					// No match result is passed for a brand-new article. RollBack undoes only
					// Revit changes; articles saved in earlier iterations stay saved, and Init is
					// skipped.
					if (!syncronizer.WriteKeyData(article, revitElement, null))
					{
						transaction.RollBack();
						return;
					}
					syncronizer.SyncItemData(article, revitElement, article.IsEditable, true, false);

					// If syncing left the name empty, the article takes the combined family and
					// type name of the element.
					if (string.IsNullOrEmpty(article.Name))
					{
						var nameatt = new FamilySymbolAndTypeNameAttributeDefinition2(data.Document);
						article.Name = nameatt.GetValueFrom(symbol) as string;
						article.Save();
					}
				}
				RevitUtils.CommitWithChecks(transaction, data.Document);
			}
			// Reloads so the newly created links show up in the linked list.
			Init();
		}


		public void SyncAll(object param)
		{
			// Categories handled in this run, so shared parameters are created once per category
			// per sync.
			var addedCategoires = new List<Category>();
			using (Transaction transaction = RevitUtils.InitializeTransaction(data.Document))
			{
				transaction.Start("Sync all Family Symbols with galteNix");

				// Set before SetShowProgress, which notifies ProgressMaxValue and resets
				// ProgressValue to 0.
				ProgressMaxValue = linkedArticles.Count;

				SetShowProgress(true);

				foreach (var link in linkedArticles)
				{
					ProgressValue++;
					OnPropertyChanged("ProgressValue");
					// Lets the UI repaint the progress bar between element syncs.
					WpfUtil.DoEvents();

					if (!addedCategoires.Contains(link.ExternalElement.RevitElement.Category))
					{
						RevitUtils.CreateTypeSharedParameter(SelectedAttributeConfiguration, link.ExternalElement.RevitElement.Category, externalManager, data.Document);
						addedCategoires.Add(link.ExternalElement.RevitElement.Category);
					}

					var revitElement = new RevitElementType(link.ExternalElement.RevitElement, data);

					syncronizer.SyncItemData(link.GaltenixItem, revitElement, link.GaltenixItem.IsEditable, false, false);
				}

				RevitUtils.CommitWithChecks(transaction, data.Document);
			}

			SetShowProgress(false);
		}

		public bool CanSyncAll(object param)
		{
			return linkedArticles.Count > 0;
		}

		public void SyncSelected(object param)
		{
			var transaction = RevitUtils.InitializeTransaction(data.Document);

			transaction.Start("Sync Family Symbol {0} with galteNix".FormatWith(SelectedLinkedArticle.ExternalElement.Name));

			// Shared parameters for the category are created on every single sync; the
			// per-instance cache used by LinkArticle is not consulted.
			RevitUtils.CreateTypeSharedParameter(SelectedAttributeConfiguration, SelectedLinkedArticle.ExternalElement.RevitElement.Category, externalManager, data.Document);

			var revitElement = new RevitElementType(SelectedLinkedArticle.ExternalElement.RevitElement, data);
			
			syncronizer.SyncItemData(SelectedLinkedArticle.GaltenixItem, revitElement, SelectedLinkedArticle.GaltenixItem.IsEditable, false, false);

			RevitUtils.CommitWithChecks(transaction, data.Document);
		}

		public bool CanSyncSelected(object param)
		{
			return SelectedLinkedArticle != null;
		}

		public void AutoLink(object param)
		{
			var builder = CSProject.CurrentInstance.ArticleBuilder;
			// Only single-value-table definitions are offered as key attributes. Both lists need
			// at least one entry, because the first of each is preselected.
			var dbdefs = builder.GetAllAttributeDefinitions().Where(a => a.AttributeType.StorageType == AttributeStorageType.SingleValueTable).ToList();
			var eatds = externalManager.GetAllExternalAttributeDefinitions();

			var vm = new AutoSyncViewModel
			{
				GaltenixAttributes = dbdefs,
				SelectedGaltenixAttribute = dbdefs[0],
				RevitAttributes = eatds.ToList(),
				SelectedRevitAttribute = eatds.First()
			};

			var window = new ArticleAutoSyncOptionsWindow();
			WpfUtil.ShowModalDialog(window, vm);
			if (window.DialogResult == null || !window.DialogResult.Value)
			{
				return;
			}
			var defs = selectedAttributeConfiguration.AllGaltenixAttributes;
			defs.AddRangeUnique(CSProject.CurrentInstance.ArticleBuilder.GetDefaultAttributeDefinitions());
			// Candidates default to the current unlinked articles.
			IList<Article> items = articles.ToList();

			// When the chosen attribute is not already loaded, the candidate articles are fetched
			// again with it included, keeping only the unlinked ones in the list.
			if (!defs.Contains(vm.SelectedGaltenixAttribute))
			{
                defs.Add(vm.SelectedGaltenixAttribute);
				items = builder.GetItemsByCondition("to_be_drawn", "=", true, defs).Where(a => articles.Any(x => x.Id == a.Id)).ToList();
			}

			ProgressMaxValue = items.Count;
			SetShowProgress(true);
			AutoSyncLog = string.Empty;
			linkRunning = true;

			CloseAutoLink.RaiseCanExecuteChanged();

			var transaction = RevitUtils.InitializeTransaction(data.Document);
			transaction.Start("Link Family Symbols with galteNix");

			var symbolValues = new Dictionary<ElementType, string>();

			// Each article's key is the string value of the chosen galteNix attribute.
			var articleKeyValues = items.ToDictionary(a => a, a => a.GetAttribute(vm.SelectedGaltenixAttribute).StrValue);
			var symbolsMatchedToArticles = items.ToDictionary(a => a, a => new List<ElementType>());

			// An unlinked family type without a value for the chosen Revit attribute is skipped.
			// An article is a candidate for a family type when the article's non-blank key occurs
			// anywhere in that type's value. For example, key "CH-01" matches both "CH-01-A" and
			// "XCH-01".
			foreach (var familySymbol in symbols)
			{
				var keyValue = RevitUtils.GetElementValue(data.Document, familySymbol.Symbol, vm.SelectedRevitAttribute);
				if (keyValue == null)
				{ continue; }

				var keyValueString = keyValue.ToString();
				var symbol = familySymbol.Symbol;

				symbolValues.Add(familySymbol.Symbol, keyValueString);

				articleKeyValues.Where(article => !string.IsNullOrWhiteSpace(article.Value) && keyValueString.Contains(article.Value))
				.ForEach(matchedArticle => symbolsMatchedToArticles[matchedArticle.Key].Add(symbol));
			}


			foreach (var item in symbolsMatchedToArticles.Where(match => match.Value.Any()).OrderBy(match => match.Value.Count).Concat(symbolsMatchedToArticles.Where(match => !match.Value.Any())).ToList())
			{
				ProgressValue += 1;
				OnPropertyChanged("ProgressValue");

				var keyvalue = articleKeyValues[item.Key];

				AutoSyncLog += "Searching for family with {0} {1}".FormatWith(vm.SelectedRevitAttribute.Label, keyvalue);
				WpfUtil.DoEvents();

				var matchedArticle = item.Key;
				// The candidates whose value starts with the key are the fallback when there is
				// more than one candidate.
				var allMatchedSymbols = item.Value.Where(match => symbolValues[match].StartsWith(articleKeyValues[matchedArticle])).ToList();

				// One remaining candidate is taken directly. Otherwise exactly one prefix match is
				// needed: for key "CH-01", the candidates "CH-01-A" and "XCH-01" link "CH-01-A",
				// while "CH-01-A" and "CH-01-B" fail.
				var matchedSymbol = item.Value.Count == 1 ? item.Value.Single() : allMatchedSymbols.Count == 1 ? allMatchedSymbols.Single() : null;

				if (matchedSymbol != null)
				{
					// The claimed family type can no longer be matched to later articles.
					symbolsMatchedToArticles.ForEach(match => match.Value.Remove(matchedSymbol));
					LinkArticle(matchedSymbol, matchedArticle);
					AutoSyncLog += ": Found 1, linking OK\n";
				}
				else
				{
					AutoSyncLog += ": Found {0}, linking failed\n".FormatWith(item.Value.Count());
				}
				OnPropertyChanged("AutoSyncLog");
			}

			// AutoLink does not update the collections as it links, so Init reloads them after
			// commit. The progress panel stays open to show the log until CloseAutoLink.
			RevitUtils.CommitWithChecks(transaction, data.Document);
			Init();
			AutoSyncLog += "FINISHED";
			OnPropertyChanged("AutoSyncLog");

			linkRunning = false;
			CloseAutoLink.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Init may have replaced the family type view models. The selection is therefore looked up
		/// again by element id, and the property is cleared first so that the reassignment
		/// notifies. If the element is gone, the selection ends up null.
		/// </summary>
		public void Loaded(object param)
		{
			if (selectedFamilySymbol != null)
			{
				var symbol = selectedFamilySymbol.Symbol;
				SelectedFamilySymbol = null;
				SelectedFamilySymbol = FamilySymbols.FirstOrDefault(s => s.Symbol.Id == symbol.Id);
				OnPropertyChanged("SelectedFamilySymbol");
			}

			if (SelectedArticleId != 0)
			{
				SelectedArticle = Articles.FirstOrDefault(a => a.Id == SelectedArticleId);
				OnPropertyChanged("SelectedArticle");
			}
		}

		private void OpenCategoryDialog(object param)
		{
			var vm = new FamilyCategorySelectorViewModel(data);
			DialogServiceBase.CommonDialogService.ShowDialog<MultipleSelectorWindow>(this, vm);
			// The default categories are read again after the dialog closes, and they are handed
			// to the external manager before the reload.
			categories = RevitExternalArticleAttributeManager.GetDefaultCategories(data);
			externalManager.Categories = categories;
			Init();
		}

		private void SelectAttributeConfiguration(object param)
		{
			var vm = new AttributeConfigurationSelectionViewModel(data, new AttributeConfigurationSelectionViewModel.Options { ShowArticleAttributeConfigs = true });


			DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, vm);

			// The value is taken whatever way the dialog was closed; assigning it through the
			// property reloads through Init when it is non-null.
			SelectedAttributeConfiguration = vm.ArticleAttributeConfigs.SelectedConfiguration.Configuration;
			OnPropertyChanged("SelectedAttributeConfiguration");
		}

		#endregion

		/// <summary>
		/// Holds the options that AutoLink's dialog binds to: the choices of key attributes on both
		/// sides and the ones selected.
		/// </summary>
		private class AutoSyncViewModel : ViewModelBase
		{
			public IList<DbAttributeDefinition> GaltenixAttributes { get; set; }
			public DbAttributeDefinition SelectedGaltenixAttribute { get; set; }
			public IList<IExternalAttributeDefinition> RevitAttributes { get; set; }
			public IExternalAttributeDefinition SelectedRevitAttribute { get; set; }
		}

		/// <summary>
		/// Each show or hide starts the counter at 0 and pumps UI events so that the change appears
		/// at once.
		/// </summary>
		private void SetShowProgress(bool l)
		{
			ShowProgress = l;
			ProgressValue = 0;
			OnPropertyChanged("ShowProgress");
			OnPropertyChanged("HideProgress");
			OnPropertyChanged("ProgressValue");
			OnPropertyChanged("ProgressMaxValue");
			WpfUtil.DoEvents();
		}

		/// <summary>
		/// The attributes loaded are the default ones plus those of the selected configuration and
		/// of the current list columns, each added once. Only articles whose to_be_drawn is true
		/// are returned.
		/// </summary>
		private ObservableCollection<Article> GetArticles()
		{

			var builder = CSProject.CurrentInstance.ArticleBuilder;
			var dbdefs = builder.GetDefaultAttributeDefinitions();
			dbdefs.AddRangeUnique(SelectedAttributeConfiguration.AllGaltenixAttributes);
			dbdefs.AddRangeUnique(listbuilder.GetCurrentAttributes());

			return new ObservableCollection<Article>(builder.GetItemsByCondition("to_be_drawn", "=", true, dbdefs));
		}

		/// <summary>
		/// Drops the match result and selections and empties the linked list and both category
		/// lists.
		/// </summary>
		public void Dispose()
		{
			syncResult = null;
			selectedLinkedArticle = null;
			selectedFamilySymbol = null;
			LinkedArticles.Clear();
			categories.Clear();
			categoriesParameterCreated.Clear();
		}

		/// <summary>
		/// Wraps an ElementType for the unlinked list; Init groups and sorts its view by
		/// CategoryName, FamilyName and Name.
		/// </summary>
		public class FamilySymbolViewModel : ViewModelBase
		{
			public FamilySymbolViewModel(ElementType symbol)
			{
				Symbol = symbol;
			}

			public ElementType Symbol { get; private set; }

			public string Name
			{
				get { return Symbol.Name; }
			}

			public string FamilyName
			{
				// The family name comes from the element's built-in family-name parameter.
				get { return Symbol.get_Parameter(BuiltInParameter.ALL_MODEL_FAMILY_NAME).AsString(); }
			}

			public string CategoryName
			{
				get { return Symbol.Category.Name; }
			}

			/// <summary>
			/// This is the multi-selection flag read by CreateArticleInGaltenix. It raises no
			/// change notification.
			/// </summary>
			public bool IsSelected { get; set; }
		}
	}
}
