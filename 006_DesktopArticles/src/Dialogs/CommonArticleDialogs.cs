/*
 * Opens article and product pickers. The single-article picker first requires the user to have at
 * least one limited responsibility. It then builds a database filter from the user's article
 * permission plus any caller filter, and turns that filter into tree-list options. In those
 * options, article levels are parents with per-level counts and articles are leaves and searchable
 * children. The options feed a modal single-selection dialog, while multi-selection of articles
 * and products is handed to a legacy dialog that is resolved lazily.
 */
using System;
using System.Linq;
using Desktop.Common.CommonDialogs;
using Desktop.Common.Search;
using Desktop.Common.Lists;
using Domain;
using Infrastructure.Syntax;
using Infrastructure.Extensions;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Infrastructure.Preferences;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.ORM;
using Frontend.Infrastructure;
using System.ComponentModel;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Desktop.Common;
using Languages;
namespace Desktop.Articles.Dialogs
{
    class CommonArticleDialogs : ICommonArticleDialogs
    {
        private readonly GetMainWindow getMainWindow;
        private readonly IUser user;
        private readonly IUserPreferenceService preferenceService;
        private readonly ISqlExecuter sqlExecuter;
        private readonly IProject project;
        /// <summary>
        /// Resolved only when SelectArticles or SelectProducts first reads Value, so constructing
        /// this class does not create the legacy dialog.
        /// </summary>
        private readonly Lazy<ILegacyDialog> legacyDialog;
        private readonly IInjectionFactory<IColumnBuilder<Article>> columnBuilderFactory;
        private readonly IDbItemBuilderFactory mapperBuilderFactory;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;
        private readonly IListExporter listExporter;
        public CommonArticleDialogs(GetMainWindow getMainWindow, 
            IUser user, 
            IUserPreferenceService preferenceService, 
            ISqlExecuter sqlExecuter, 
            IProject project, 
            Lazy<ILegacyDialog> legacyDialog, 
            IInjectionFactory<IColumnBuilder<Article>> columnBuilderFactory, 
            IDbItemBuilderFactory mapperBuilderFactory, 
            IItemPropertyMapperFactory propertyMapperFactory,
            IListExporter listExporter)
        {
            this.getMainWindow = getMainWindow;
            this.user = user;
            this.preferenceService = preferenceService;
            this.sqlExecuter = sqlExecuter;
            this.project = project;
            this.legacyDialog = legacyDialog;
            this.columnBuilderFactory = columnBuilderFactory;
            this.mapperBuilderFactory = mapperBuilderFactory;
            this.propertyMapperFactory = propertyMapperFactory;
            this.listExporter = listExporter;
        }

        public void SelectSingleArticleWithLimitedPermission(Action<Article> callback, Maybe<DbFilter> additionalFilter)
        {
            // Runs before any query or dialog work, so a user with no limited responsibilities
            // gets an ArgumentException and no dialog opens.
            ThrowIfUserDoesntHaveLimitedPermissionsToAtLeastSomeArticles(user);


            // Keeps only articles whose UserPermission compares equal to or less than ReadOnly in
            // the PermissionLevel ordering.
            var filter = DbFilter.For<Article>(f => f.Where(article => (Enum)article.UserPermission).IsEqualOrLessThan(PermissionLevel.ReadOnly));

            // An empty Maybe leaves the permission filter alone; otherwise an article must pass
            // both filters.
            if (additionalFilter.HasValue)
            {
                filter = DbFilter.And(filter, additionalFilter.Value);
            }
            // Asks the level mapper for a count attribute named article_count, built for the same
            // combined filter. GetArticleParams reads this attribute for level labels, bolding and
            // child counts.
            var countDef = ((ArticleLevelMapper) DbItemMapperManager.GetInstance<ArticleLevel>()).GetArticleCountAttributeDefinitionForFilter("article_count", filter);
            var options = GetArticleParams(sqlExecuter, project, mapperBuilderFactory, propertyMapperFactory, countDef, filter);
            // The new view is created for the main window, and the callback is passed through
            // unchanged to the dialog view model.
            var dialogVM = new SearchSingleDialogViewModel<ArticleLevel, Article>(new SearchSingleDialogView(getMainWindow()), callback, options,  columnBuilderFactory, propertyMapperFactory, preferenceService, listExporter);
            // The dialog is modal (041's ShowModal holds no change confirmation; a pick has nothing to confirm).
            DialogHelper.ShowModal(dialogVM.View, getMainWindow());
        }

        /// <summary>
        /// Describes the picker's tree: how levels are loaded, labelled and nested, and how
        /// articles are searched, listed and loaded per level. The filter passed in is joined to
        /// every article query defined here.
        /// </summary>
        private static TreeListSelectionDialogParameters<ArticleLevel, Article> GetArticleParams(
            ISqlExecuter sqlExecuter,
            IProject project,
            IDbItemBuilderFactory mapperBuilderFactory,
            IItemPropertyMapperFactory propertyMapperFactory,
            DbSelectAttributeDefinition countDef,
            DbFilter filter = null)
        {
            var options = new TreeListSelectionDialogParameters<ArticleLevel, Article>(sqlExecuter, project);

            // A null filter becomes an empty DbFilter so the And(filter) calls in the closures
            // below never receive null. Those closures capture this reassigned value.
            filter = filter ?? new DbFilter();
            // Levels are loaded with the count attribute attached. A level with Number 3, Name
            // Walls and a count of 5 is labelled "3- Walls (5)" and shown bold, because its count
            // is above zero. Levels without a ParentId are top level, and the others nest under
            // the level whose Id equals their ParentId.
            options.Parents
                .UsingSource(() => mapperBuilderFactory.Get<ArticleLevel>().WithRuntimeAttribute(countDef).Get().AsList())
                .WithDescription(x => "{0} ({1})".FormatWith(x.Number + "- " + x.Name, x.GetValue(countDef)))
                .SearchBy((x, searchTerm) => x.Name.Contains(searchTerm, StringComparison.CurrentCultureIgnoreCase))
                .RootName(Language.GetLang("LANG_REPORT_ARTICLE_LEVEL"))
                .RootLevelSelector(x => !x.ParentId.HasValue)
                .ChildrenSelector((parent, child) => parent.Id == child.ParentId)
                .SortBy(x => x.Number)
                .BoldWhen(x=>(int)x.GetValue(countDef)>0);

            // Wraps the search term as %term% and matches it with ILIKE against Name, Number and
            // BimId. The three matches are joined by Or, and the result is joined by And to the
            // shared filter; for "wall" each pattern is "%wall%".
            Func<string, DbFilter> searchItemsDbFilterFunc = searchTerm =>
            {
                var articlePropertyMapper = propertyMapperFactory.Get<Article>();
                return new DbFilter(new DbFilterAttribute(articlePropertyMapper.GetDbProperty(x => x.Name), 
                    "ILIKE", "%" + searchTerm + "%"))
                .Or(new DbFilterAttribute(articlePropertyMapper.GetDbProperty(x => x.Number), 
                    "ILIKE", "%" + searchTerm + "%"))
                .Or(new DbFilterAttribute(articlePropertyMapper.GetDbProperty(x => x.BimId), 
                    "ILIKE", "%" + searchTerm + "%"))
                .And(filter);
            };

            // SearchBy matches NumberAndName in memory, ignoring case. FilterBy instead queries
            // the database with the requested attributes, the search filter and the grid's sort
            // descriptions.
            options.Children
                .WithDescription(x => x.NumberAndName)
                .SearchBy((x, searchTerm) => x.NumberAndName.Contains(searchTerm, StringComparison.CurrentCultureIgnoreCase))
                .SortBy(x => x.Number)
                .DefaultColumns(cb =>
                {
                    // Default grid columns; Responsibility is shown by its Code.
                    cb.SetDefaultColumn((Article x) => x.Number);
                    cb.SetDefaultColumn((Article x) => x.Name);
                    cb.SetDefaultColumn((Article x) => x.Responsibility, r => r.Code);
                })
                .FilterBy((searchTerm, sortDescription, attributesToLoad) =>
                    mapperBuilderFactory.Get<Article>()
                    .GetItems(attributesToLoad, searchItemsDbFilterFunc(searchTerm), sortDescriptions: sortDescription.ToOrderByCollection()));

            // Builds a raw SQL condition on level_id joined with the shared filter; level 7 gives
            // "(level_id = 7)".
            Func<ArticleLevel, DbFilter> filterFunc = x => 
                new DbFilter(string.Format("(level_id = {0})", x.Id)).And(filter);
            // This single builder is reused for every per-level leaf query below.
            var builder = mapperBuilderFactory.Get<Article>();

            // Leaves of a level are fetched with default attributes through filterFunc. The child
            // count shown for a level comes from its article_count value rather than from loading
            // its leaves.
            options.SetDialogTitle(Language.GetLang("LANG_CHOOSE_ARTICLE"))
                .Leaves(x => builder
                    .GetItems(builder.GetDefaultAttributeDefinitions(), filterFunc(x)))
                .ChildrenCount(x=>(int)x.GetValue(countDef))
                .NoSearch();

            return options;
        }

        private static void ThrowIfUserDoesntHaveLimitedPermissionsToAtLeastSomeArticles(IUser user)
        {
            if(!user.LimitedResponsibilities.Any())
                throw new ArgumentException("The current user has insufficient permissions to do this.");
        }

        public void SelectArticles(SelectArticlesOptions config)
        {
            // Value creates the legacy dialog on the first call and returns the same instance
            // afterwards; this local hides the field of the same name.
            var legacyDialog = this.legacyDialog.Value;
            // LimitTo and DefaultSelection are copied into new lists; when either is null, null is
            // passed on instead.
            legacyDialog.ArticleMultipleWithPermission(config.Owner, config.OkCallback, config.CanOkCallback, config.MinimumPermission, config.LimitTo?.ToList(), config.LimitToResponsibilities, config.DefaultSelection?.ToList());
        }

        public void SelectProducts(SelectProductsOptions config)
        {
            var legacyDialog = this.legacyDialog.Value;
            // Works the same way as SelectArticles, but passes no limit list or responsibility
            // restriction.
            legacyDialog.ProductMultipleWithPermission(config.Owner,
                config.OkCallback, 
                config.CanOkCallback, 
                config.MinimumPermission, 
                config.DefaultSelection?.ToList());
        }
    }
}
