/*
 * Builds the view model for a window that links database articles to ArchiCAD favorites.
 * GetMatchResult reads the favorites and the articles marked ToBeModeled, has the sync manager
 * match them, and UpdateRows spreads the result over three lists: unmatched favorites, unmatched
 * articles and linked pairs. Each list is an ObservableCollection guarded by its own lock, and the
 * first two are shown through filtered, grouped and sorted collection views. Linking duplicates
 * the selected favorite under the article number, and deletes the original unless it is kept.
 * Unlinking deletes the linked favorite copy and returns the article to the unmatched list.
 */
using Domain;
using System.Collections.ObjectModel;
using System.Linq;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using System;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.WPF.Multithreading;
using System.Windows.Data;
using Infrastructure.ORM.Attribute;
using System.Collections.Generic;
using System.ComponentModel;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Extensions;
using System.Windows.Threading;
using Integration.Concepts;
using Languages;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ArchiCAD.Configuration;
using Torvoza.Galtenix.ArchiCAD.Native.Methods;
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.ArchiCAD.Favorites
{
    public class ItemToFavoriteLinkViewModel : ViewModelBase
    {
        private readonly ICanGetFavorites getFavoritesMethod;

        private readonly ACSyncManager<ACFavoriteItem, Article> syncManager;

        /// <summary>
        /// Attribute looked up by id in the constructor; it groups the article view and is always
        /// added to the queried attributes so that each loaded article carries its grouping value.
        /// </summary>
        private readonly AttributeDefinition mainLevelDef;

        private readonly ICanDuplicateFavorite duplicateFavoriteService;
        private readonly ICanGenerateThumbnailForFavorite thumbnailGenerator;
        private readonly ICanDeleteFavorite deleteFavoriteService;

        /// <summary>
        /// Column builder for the unmatched-articles grid; GetMatchResult asks it which attributes
        /// its current columns need.
        /// </summary>
        private IColumnBuilder<Article> articleColumnBuilder;

        /// <summary>
        /// Column builder for the linked grid, whose rows wrap an article and a favorite rather
        /// than a bare article.
        /// </summary>
        private IColumnBuilder<Article> linkedArticlesColumnBuilder;

        private ObservableCollection<Article> articles;
        private ObservableCollection<ACFavoriteItem> favorites;

        /// <summary>
        /// Each lock is registered with WPF for its collection in the matching Setup method, so the
        /// collections can be changed off the UI thread.
        /// </summary>
        private object articlesLock;
        private object favoritesLock;
        private object linkedLock;

        private ACFavoriteItem selectedFavorite;

        private string articleFilter;
        private string favoriteItemFilter;

        private bool showThumbnails;
        /// <summary>
        /// Only true when fast thumbnails are unsupported but thumbnails in general are supported;
        /// it stays false when ShowThumbnails is already switched on.
        /// </summary>
        public bool ShowThumbnailCheckBox { get; }

        /// <summary>
        /// Creates a new instance of the <see cref="ItemToFavoriteLinkViewModel"/> class.
        /// </summary>
        public ItemToFavoriteLinkViewModel(
            ICanGetFavorites getFavoritesMethod, IItemPropertyMapperFactory itemPropertyMapperFactory, IInjectionFactory<IColumnBuilder<Article>> articleColumnBuilderFactory,
            ACSyncManager<ACFavoriteItem, Article> syncManager, ICanDuplicateFavorite duplicateFavoriteService, 
            ICanGenerateThumbnailForFavorite thumbnailGenerator, ICanDeleteFavorite deleteFavoriteService
        )
        {
            this.getFavoritesMethod = getFavoritesMethod;
            this.syncManager = syncManager;
            this.duplicateFavoriteService = duplicateFavoriteService;
            this.thumbnailGenerator = thumbnailGenerator;
            this.deleteFavoriteService = deleteFavoriteService;

            // Must run before SetupArticlesCollection, which builds its group description from
            // this definition.
            mainLevelDef = itemPropertyMapperFactory.Get<Article>().GetPropertyRecursiveById("afs_1");

            // The three setups must come before the ShowThumbnails assignment below, because that
            // setter refreshes the Favorites view.
            SetupArticlesCollection(articleColumnBuilderFactory);
            SetupFavoritesCollection();
            SetupLinkedArticlesCollection(articleColumnBuilderFactory);

            SelectedArticles = new ObservableCollection<Article>();
            // CanLinkFavorite depends on how many articles are selected, so every change to the
            // selection re-evaluates both link commands.
            SelectedArticles.CollectionChanged += (sender, args) =>
            {
                Notify(() => SelectedArticles);

                LinkCommand.RaiseCanExecuteChanged();
                CreateFavoriteInArchicadCommand.RaiseCanExecuteChanged();
            };

            SelectedLinkedArticles = new ObservableCollection<LinkedItemBase<ACFavoriteItem, Article>>();
            // UnLinkCommand is enabled only while at least one linked row is selected, so it is
            // re-evaluated on each change.
            SelectedLinkedArticles.CollectionChanged += (sender, args) =>
            {
                Notify(() => SelectedLinkedArticles);

                UnLinkCommand.RaiseCanExecuteChanged();
            };

            // LoadedCommand fetches in the background through OnViewLoaded, while
            // PopulateListsCommand below fetches and updates on the calling thread.
            LoadedCommand = new DelegateCommand(o => { OnViewLoaded(); });
            LinkCommand = new DelegateCommand(() => { LinkFavorite(); }, CanLinkFavorite);
            CreateFavoriteInArchicadCommand = new DelegateCommand(() => { LinkFavorite(true); }, CanLinkFavorite);
            UnLinkCommand = new DelegateCommand(UnlinkFavorite, CanUnlinkFavorite);

            PopulateListsCommand = new DelegateCommand(() =>
            {
                var result = GetMatchResult();

                UpdateRows(result);
            });

            // With fast thumbnails, thumbnails start on and no checkbox is offered; otherwise they
            // start off and the checkbox appears only if thumbnails are supported at all.
            ShowThumbnails = ArchicadConfiguration.SupportsFastThumbnails();
            if(!ShowThumbnails)
            {
                ShowThumbnailCheckBox = ArchicadConfiguration.SupportsThumbnails();
            }
            
        }

        public string WindowTitle => Languages.Language.GetLang("LANG_ITEMS_TO_FAVORITES");

        /// <summary>
        /// The setter refreshes Favorites, so it may only be called once SetupFavoritesCollection
        /// has created that view.
        /// </summary>
        public bool ShowThumbnails
        {
            get => showThumbnails;
            set
            {
                showThumbnails = value;
                Notify("ShowThumbnails");
                Favorites.Refresh();
            }
        }
        
        public string ArticleFilter
        {
            get { return articleFilter; }
            // Changing the text does not re-filter by itself; the Refresh call makes the view run
            // ArticleListFilter again on every article.
            set
            {
                articleFilter = value;
                Articles.Refresh();
            }
        }

        public string FavoriteItemFilter
        {
            get { return favoriteItemFilter; }
            set
            {
                favoriteItemFilter = value;
                Favorites.Refresh();
            }
        }

        public ICollectionView Articles { get; set; }

        public ICollectionView Favorites { get; set; }

        public ObservableCollection<Article> SelectedArticles { get; }

        public IColumnManager<Article> ArticleColumns { get; set; }

        public bool IsLoading { get; set; }

        public DelegateCommand LoadedCommand { get; }

        public DelegateCommand PopulateListsCommand { get; }

        public DelegateCommand LinkCommand { get; }
        public DelegateCommand CreateFavoriteInArchicadCommand { get; }
        public ACFavoriteItem SelectedFavorite
        {
            get { return selectedFavorite; }
            // Re-evaluates both link commands because CanLinkFavorite requires a selected
            // favorite.
            set
            {
                selectedFavorite = value;
                Notify(() => SelectedFavorite);

                LinkCommand.RaiseCanExecuteChanged();
                CreateFavoriteInArchicadCommand.RaiseCanExecuteChanged();
            }
        }

        public IAttributeConfiguration AttributeConfigurationForMatching { get; set; }

        public DelegateCommand CloseCommand { get; }

        public DelegateCommand UnLinkCommand { get; }

        public ObservableCollection<LinkedItemBase<ACFavoriteItem, Article>> SelectedLinkedArticles { get; }

        public ObservableCollection<LinkedItemBase<ACFavoriteItem, Article>> LinkedArticles { get; set; }

        public IColumnManager<Article> LinkedArticleColumns { get; set; }

        private void OnViewLoaded()
        {
            SyncMatchResult<ACFavoriteItem, Article> result = null;
            // The first delegate fills the captured result, and the second hands it to UpdateRows;
            // the dispatcher of the thread that raised LoadedCommand is passed along.
            new AsyncHelper<object>(
                dummy =>
                {

                    result = GetMatchResult();
                },
                () =>
                {
                    UpdateRows(result);
                }, Dispatcher.CurrentDispatcher
            ).Run(new object());
        }

        /// <summary>
        /// Clears and refills all three lists, so any links made in the window but not yet
        /// reflected by the sync manager are replaced by the fresh match result.
        /// </summary>
        private void UpdateRows(SyncMatchResult<ACFavoriteItem, Article> result)
        {
            favorites.Clear();
            favorites.AddRangeUnique(result.AllOnlyExternalApplication);

            articles.Clear();
            articles.AddRangeUnique(result.AllOnlyGaltenix);

            LinkedArticles.Clear();
            LinkedArticles.AddRangeUnique(result.Linked);
        }

        private SyncMatchResult<ACFavoriteItem, Article> GetMatchResult()
        {
            // Each raw favorite is wrapped with the thumbnail generator, so the wrapped items can
            // produce their own thumbnails.
            var sourceElements = getFavoritesMethod.GetFavorites().Select(x => new ACFavoriteItem(x, thumbnailGenerator)).ToList();

            var builder = new DbItemMapperBuilder<Article>();

            var attributes = new List<AttributeDefinition>();
            // Only the attributes shown in the two grids are loaded, plus the grouping attribute;
            // adding a column changes what the next query fetches.
            attributes.AddRange(articleColumnBuilder.GetAttributesForColumnDefinitions(ArticleColumns.ColumnCollection));
            attributes.AddRange(linkedArticlesColumnBuilder.GetAttributesForColumnDefinitions(LinkedArticleColumns.ColumnCollection));

            attributes.Add(mainLevelDef);

            // Only articles whose ToBeModeled flag is true take part in the matching.
            var targetElements = builder.Filter(w => w.Where(article => article.ToBeModeled).IsTrue()).WithAttributes(attributes).Get().AsList();

            // The result's AllOnlyExternalApplication, AllOnlyGaltenix and Linked parts feed the
            // favorites, articles and linked lists in UpdateRows.
            return syncManager.Match(targetElements, sourceElements, false);
        }

        #region Commands
        private bool CanLinkFavorite()
        {
            // Exactly one article is required because the new favorite's name is taken from that
            // single article's number.
            return SelectedArticles.Count == 1 && SelectedFavorite != null;
        }

        /// <summary>
        /// For an article numbered "A-100" and a favorite "Door 1": "Door 1" is duplicated as
        /// "A-100" and, when keepOriginal is false, "Door 1" is deleted; the article then moves to
        /// the linked list paired with a copy named "A-100".
        /// </summary>
        private void LinkFavorite(bool keepOriginal = false)
        {
            var first = SelectedArticles.First();
            var selectedFavoriteFinal = SelectedFavorite;

            // Use article number as the favorite name
            var newFavoriteName = first.Number;
            var duplicateSuccess = duplicateFavoriteService.DuplicateFavorite(selectedFavoriteFinal.Name, newFavoriteName);
            if (!keepOriginal)
            {
                // If the duplicate fails, && skips the delete; if either step fails, the three
                // lists are left as they are.
                duplicateSuccess = duplicateSuccess && deleteFavoriteService.DeleteFavorite(selectedFavoriteFinal.Name);
            }
            if (duplicateSuccess)
            {
                var favoriteCopy = selectedFavoriteFinal.Copy(newFavoriteName);
                // Update collections
                articles.Remove(first);
                // With keepOriginal the source favorite still exists in ArchiCAD, so it stays
                // available for linking to further articles.
                if (!keepOriginal)
                {
                    favorites.Remove(selectedFavoriteFinal);
                }

                // The new row holds the renamed copy rather than the selected favorite, so its
                // Name matches the ArchiCAD favorite that UnlinkFavorite will delete.
                LinkedArticles.Add(new LinkedItemBase<ACFavoriteItem, Article>
                {
                    State = LinkedItemStates.Info,
                    GaltenixItem = first,
                    ExternalElement = favoriteCopy
                });
            }

            LinkCommand.RaiseCanExecuteChanged();
        }

        private bool CanUnlinkFavorite()
        {
            return SelectedLinkedArticles.Any();
        }

        private void UnlinkFavorite()
        {
            // Deletion needs to be done on a copy of the element, else the current enumeration doesnt work
            foreach (var element in SelectedLinkedArticles.ToList())
            {
                // Removes the renamed favorite from ArchiCAD; the favorite is not added back to
                // the favorites list because it no longer exists there.
                var deleteSuccess = deleteFavoriteService.DeleteFavorite(element.ExternalElement.Name);
                if (deleteSuccess)
                {
                    LinkedArticles.Remove(element);
                    // Only rows whose delete succeeded go back to the unmatched articles; failed
                    // rows stay linked and selected.
                    articles.Add(element.GaltenixItem);
                }
            }
        }
        #endregion
        #region Collection Setup

        private void SetupFavoritesCollection()
        {
            favorites = new ObservableCollection<ACFavoriteItem>();
            favoritesLock = new object();
            // Registers the lock so WPF can take it when the collection is changed from another
            // thread, as during the background load.
            BindingOperations.EnableCollectionSynchronization(favorites, favoritesLock);

            Favorites = CollectionViewSource.GetDefaultView(favorites);
            Favorites.GroupDescriptions.Add(new PropertyGroupDescription("ElementTypeName"));
            // Sorting by the grouping property first keeps the groups in type order, and each
            // group is then sorted by name.
            Favorites.SortDescriptions.Add(new SortDescription("ElementTypeName", ListSortDirection.Ascending));
            Favorites.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            Favorites.Filter += FavoritesFilter;
        }

        private void SetupLinkedArticlesCollection(IInjectionFactory<IColumnBuilder<Article>> articleColumnBuilderFactory)
        {
            LinkedArticles = new ObservableCollection<LinkedItemBase<ACFavoriteItem, Article>>();
            linkedLock = new object();
            BindingOperations.EnableCollectionSynchronization(LinkedArticles, linkedLock);

            // A fresh builder from the factory, separate from the article grid's builder, so the
            // two grids keep their own column sets.
            linkedArticlesColumnBuilder = articleColumnBuilderFactory.Create();

            // The first default columns to match
            linkedArticlesColumnBuilder.SetDefaultColumn(x => x.Number);
            linkedArticlesColumnBuilder.SetDefaultColumn(x => x.Name);

            // These columns read from the favorite side of each linked row and sit at positions 3
            // to 5, after the number and name defaults.
            var additionalColumns = new List<IGridListViewColumnDefinition>()
            {
                new GridListColumnDefinition("ExternalElement.ElementTypeName", Languages.Language.GetLang("LANG_TYPE")) { GroupName = Languages.Language.GetLang("LANG_FAVORITE"), DefaultPosition = 3 },
                new GridListColumnDefinition("ExternalElement.LibPartName", "Library Part Name") { GroupName = Languages.Language.GetLang("LANG_FAVORITE"), DefaultPosition = 4 },
                new GridListColumnDefinition("ExternalElement.Name", Languages.Language.GetLang("LANG_NAME")) { GroupName = Languages.Language.GetLang("LANG_FAVORITE"), DefaultPosition = 5 },
            };
                
                
            // add additional columns to created columns
            linkedArticlesColumnBuilder.SetDefaultColumns(additionalColumns);

            // all new columns will analyze the "GaltenixItem" property
            linkedArticlesColumnBuilder.RegisterObjectPathForNewColumns("GaltenixItem");

            // The linked grid's columns are managed under their own key, separate from the
            // unmatched-articles grid's key.
            LinkedArticleColumns = linkedArticlesColumnBuilder.CreateColumnManager("ItemToFavoriteWindowLinkedArticle");
        }

        private void SetupArticlesCollection(IInjectionFactory<IColumnBuilder<Article>> articleColumnBuilderFactory)
        {
            articles = new ObservableCollection<Article>();
            articlesLock = new object();
            BindingOperations.EnableCollectionSynchronization(articles, articlesLock);

            Articles = CollectionViewSource.GetDefaultView(articles);
            // Articles are grouped by their value for the attribute looked up in the constructor,
            // then sorted by number inside each group.
            Articles.GroupDescriptions.Add(new ParametricItemValueGroupDescription(mainLevelDef));
            Articles.SortDescriptions.Add(new SortDescription("Number", ListSortDirection.Ascending));
            Articles.Filter = ArticleListFilter;

            articleColumnBuilder = articleColumnBuilderFactory.Create();

            // The first default columns to match
            articleColumnBuilder.SetDefaultColumn(x => x.Number);
            articleColumnBuilder.SetDefaultColumn(x => x.Name);

            ArticleColumns = articleColumnBuilder.CreateColumnManager("ItemToFavoriteWindowOnlyGaltenix");
        }

        /// <summary>
        /// A blank filter shows every article; otherwise an article shows when its name or number
        /// contains the text, ignoring case, so "door" matches "Sliding Door". Null names and
        /// numbers are skipped rather than compared, and objects that are not articles are hidden.
        /// </summary>
        private bool ArticleListFilter(object obj)
        {
            if (obj is Article article)
            {
                if (string.IsNullOrWhiteSpace(ArticleFilter))
                {
                    return true;
                }

                return (article.Name != null && article.Name.Contains(ArticleFilter, StringComparison.CurrentCultureIgnoreCase)) ||
                       (article.Number != null && article.Number.Contains(ArticleFilter, StringComparison.CurrentCultureIgnoreCase));
            }

            return false;
        }

        /// <summary>
        /// A blank filter shows every favorite; otherwise a favorite shows when its name or library
        /// part name contains the text, ignoring case. Objects that are not favorites are hidden.
        /// </summary>
        private bool FavoritesFilter(object obj)
        {
            if (obj is ACFavoriteItem element)
            {
                if (string.IsNullOrWhiteSpace(FavoriteItemFilter))
                {
                    return true;
                }

                return element.Name.Contains(FavoriteItemFilter, StringComparison.CurrentCultureIgnoreCase) ||
                       element.Name.Contains(FavoriteItemFilter, StringComparison.CurrentCultureIgnoreCase) ||
                       element.LibPartName.Contains(FavoriteItemFilter, StringComparison.CurrentCultureIgnoreCase);
            }

            return false;
        }
        #endregion
    }
}
