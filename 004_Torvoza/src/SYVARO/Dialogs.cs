using Desktop.Common.Classification;
using Desktop.Common.Classification.Search;
using Desktop.Common.Search;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Infrastructure.Preferences;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Frontend.WPF.Dialogs;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;
using Languages;
using Torvoza.Galtenix.SYVARO.ViewModels.TenderGroup;
using Torvoza.Galtenix.SYVARO.Views.TenderGroup;
using System;
using System.Windows;
using Domain;
using Domain.Services.Files;
using IProject = Domain.IProject;
using DbFilter = Infrastructure.ORM.DbFilter;
using IItemCache = Domain.Services.IItemCache;
using Article = Domain.Article;
using ArticleLevel = Domain.ArticleLevel;
using TenderGroup = Domain.TenderGroup;

namespace SYVARO
{
    public static class Dialogs
    {
        /// <summary>
        /// Shows a tree list selection dialog, which allows for the selection of a single <see cref="Article"/> among the ones that have children.
        /// </summary>
        /// <param name="owner">The window that owns the dialog.</param>
        /// <param name="callback">A callback executed with the selected item once the dialog's OK button is pressed.</param>
        public static void ArticleWithSubArticlesSingle( Window owner, Action<Article> callback, IUserPreferenceService preferenceService, ISqlExecuter sqlExecuter, IInjectionFactory<IColumnBuilder<Article>> columnBuilderFactory, IItemPropertyMapperFactory propertyMapperFactory, IProject project, IListExporter listExporter
        )
        {
            // Only articles that are the parent of at least one article_sub_article row pass. The
            // same filter drives the search and the leaves under each level.
            var articlesWithSubArticlesFilter = new DbFilter("(SELECT COUNT(*) FROM article_sub_article WHERE parent_id= article.article_id) > 0");
            // The count definition must also count only articles that have sub-articles, so that
            // the numbers and bold levels match the filtered leaves.
            var articleSelectionDialogParams = GetArticleParams(((ArticleLevelMapper)DbItemMapperManager.GetInstance<ArticleLevel>()).GetArticleWithSubArticlesCountAttributeDefinition(), articlesWithSubArticlesFilter);
            var dialog = new SearchSingleDialogViewModel<ArticleLevel, Article>(new SearchSingleDialogView(owner), callback, articleSelectionDialogParams, columnBuilderFactory, propertyMapperFactory, preferenceService: preferenceService, listExporter: listExporter);
            DialogHelper.ShowModal(dialog.View, owner, true);
        }

        /// <summary>
        /// Shows a tree list selection dialog which allows for the selection of multiple <see cref="Article"/>.
        /// </summary>
        /// <param name="owner">The window that owns the dialog.</param>
        /// <param name="callback">A callback executed with the selected items once the dialog's OK button is pressed.</param>
        /// <param name="limitTo">An enumerable of <see cref="Article"/>s the search should be limited to. If null or empty, no limit will be applied and all <see cref="Article"/> will be shown.</param>
        /// <param name="limitToResponsibilities">An enumerable of <see cref="Domain.Responsibility"/>s the search should be limited to. If null or empty, no limit will be applied.</param>
        public static void ArticleMultiple(Window owner, Action<IList<Article>> callback, IUserPreferenceService preferenceService, ISqlExecuter sqlExecuter, IProject project, IInjectionFactory<IColumnBuilder<Article>> columnBuilderFactory, IItemPropertyMapperFactory propertyMapperFactory, IInjectionFactory<IListExporter> listExporterFactory, List<Article> limitTo = null, IEnumerable<string> limitToResponsibilities = null)
        {
            var articleMapper = (ArticleLevelMapper)DbItemMapperManager.GetInstance<ArticleLevel>();

            // The responsibilities are materialized once because the list is enumerated twice, by
            // Any and by the count definition and In filter.
            var responsibilities = limitToResponsibilities?.ToList();
            // A null or empty responsibility list means no restriction. An In filter over an empty
            // list would otherwise match nothing.
            var articleSelectionDialogParams = responsibilities == null || !responsibilities.Any() ? GetArticleParams(articleMapper.GetArticleCountAttributeDefinition())
                                                                                                   : GetArticleParams(articleMapper.GetArticleCountByResponsibilitiesAttributeDefinition(responsibilities),
                                                                                                                      DbFilter.For<Article>(builder => builder.Where(x => x.Responsibility).In(responsibilities)));

            // A null limitTo becomes an empty list, which LimitTo treats as "no limit" according
            // to the doc comment.
            var selectedArticles = limitTo ?? new List<Article>();
            articleSelectionDialogParams.Children.LimitTo(selectedArticles);

            // When the choice is limited to a preset list, only that flat list is shown, without
            // the level tree.
            if (selectedArticles.Any())
                articleSelectionDialogParams.ShowListOnly();

            // Nothing is preselected here, unlike the permission variant, which accepts a default
            // selection.
            new SearchMultipleDialogViewModel<ArticleLevel, Article>(new SearchMultipleDialogView(owner, Language.GetLang("LANG_SELECT_ARTICLES")), callback, articleSelectionDialogParams, new List<Article>(), preferenceService, columnBuilderFactory, propertyMapperFactory, listExporterFactory).View.ShowDialog();
        }

        /// <summary>
        /// Shows a tree list selection dialog which allows for the selection of multiple <see cref="Article"/>.
        /// </summary>
        /// <param name="owner">The window that owns the dialog.</param>
        /// <param name="callback">A callback executed with the selected items once the dialog's OK button is pressed.</param>
        /// <param name="canOkCallback">Callback when dialog can be ok or not</param>
        /// <param name="limitTo">An enumerable of <see cref="Article"/>s the search should be limited to. If null or empty, no limit will be applied and all <see cref="Article"/> will be shown.</param>
        /// <param name="limitToResponsibilities">An enumerable of <see cref="Domain.Responsibility"/>s the search should be limited to. If null or empty, no limit will be applied.</param>
        public static void ArticleMultipleWithPermission(Window owner, Action<IList<Article>> callback, Func<IList<Article>, bool> canOkCallback, PermissionLevel minimumPermission, IUserPreferenceService preferenceService, ISqlExecuter sqlExecuter, IProject project, IInjectionFactory<IColumnBuilder<Article>> columnBuilderFactory, IItemPropertyMapperFactory propertyMapperFactory, IInjectionFactory<IListExporter> listExporterFactory, List<Article> limitTo = null, IEnumerable<string> limitToResponsibilities = null, IList<Article> defaultSelection = null)
        {
            var articleMapper = (ArticleLevelMapper)DbItemMapperManager.GetInstance<ArticleLevel>();
            // An article passes when its user permission value is at most minimumPermission. This
            // depends on the ordering of the PermissionLevel values.
            var minPermissionFilter = new DbFilter(new DbFilterAttribute(LegacyItemPropertyMapperFactory.Create<Article>().GetDbProperty(x => x.UserPermission), "<=", minimumPermission));
            var responsibilities = limitToResponsibilities?.ToList();

            // Both branches include the permission filter. In the responsibility branch it is
            // ANDed onto the In filter, so that both limits apply.
            var articleSelectionDialogParams = responsibilities == null || !responsibilities.Any() ? GetArticleParams(articleMapper.GetArticleCountWithPermissionAttributeDefinition(minimumPermission), minPermissionFilter)
                                                                                                   : GetArticleParams(articleMapper.GetArticleCountByResponsibilitiesWithPermissionAttributeDefinition(responsibilities, minimumPermission), DbFilter.For<Article>(builder => builder.Where(x => x.Responsibility).In(responsibilities)).And(minPermissionFilter));

            var selectedArticles = limitTo ?? new List<Article>();
            articleSelectionDialogParams.Children.LimitTo(selectedArticles);

            if (selectedArticles.Any())
                articleSelectionDialogParams.ShowListOnly();

            new SearchMultipleDialogViewModel<ArticleLevel, Article>(new SearchMultipleDialogView(owner, Language.GetLang("LANG_SELECT_ARTICLES")), callback, canOkCallback, articleSelectionDialogParams, defaultSelection ?? new List<Article>(), preferenceService, columnBuilderFactory, propertyMapperFactory, listExporterFactory).View.ShowDialog();
        }

        /// <summary>
        /// Shows a tree list selection dialog which allows for the selection of multiple <see cref="Product"/>.
        /// </summary>
        /// <param name="owner">The window that owns the dialog.</param>
        /// <param name="callback">A callback executed with the selected items once the dialog's OK button is pressed.</param>
        /// <param name="canOkCallback">Callback when dialog can be okay or not</param>
        public static void ProductMultipleWithPermission(Window owner, Action<IList<Product>> callback, Func<IList<Product>, bool> canOkCallback, PermissionLevel minimumPermission, IUserPreferenceService preferenceService, ISqlExecuter sqlExecuter, IProject project, IInjectionFactory<IColumnBuilder<Product>> columnBuilderFactory, IItemPropertyMapperFactory propertyMapperFactory, IInjectionFactory<IListExporter> listExporterFactory, IList<Product> defaultSelection = null)
        {
            var articleMapper = (ArticleLevelMapper)DbItemMapperManager.GetInstance<ArticleLevel>();
            // This is the same ordering rule as for articles, applied to the product's own
            // permission property.
            var minPermissionFilter = new DbFilter(new DbFilterAttribute(LegacyItemPropertyMapperFactory.Create<Product>().GetDbProperty(x => x.ProductUserPermission), "<=", minimumPermission));

            // Products reuse the article level tree, and the per-level count is restricted by the
            // same minimum permission.
            var articleSelectionDialogParams = GetProductParams(articleMapper.GetProductsCountWithPermissionAttributeDefinition(minimumPermission), minPermissionFilter);

            var dialog = new SearchMultipleDialogViewModel<ArticleLevel, Product>(new SearchMultipleDialogView(owner, Language.GetLang("LANG_PRODUCTS")), callback, canOkCallback, articleSelectionDialogParams, defaultSelection ?? new List<Product>(), preferenceService, columnBuilderFactory, propertyMapperFactory, listExporterFactory);
            dialog.View.ShowDialog();
        }

        /// <summary>
        /// Shows a classification selection dialog for a given <see cref="ClassificationEntry"/> <see cref="ClassificationType"/>.
        /// </summary>
        /// <param name="owner">The window that owns the dialog.</param>
        /// <param name="classificationType">The <see cref="ClassificationType"/> to show entries of.</param>
        /// <param name="callback">A callback executed with the selected entry once the dialog's OK button is pressed.</param>
        public static void ClassificationSingle(Window owner, ClassificationType classificationType, Action<ClassificationEntry> callback, IUserPreferenceService preferenceService, ISqlExecuter sqlExecuter, IClassificationTreeWidgetBoldManager boldManager, IProject project, IItemCache itemCache, IInjectionFactory<IColumnBuilder<ClassificationEntry>> columnBuilderFactory, IItemPropertyMapperFactory propertyMapperFactory, IListExporter listExporter, PermissionLevel permissionLevel = PermissionLevel.Read)
        {
            // Only the one requested classification type is offered to the dialog.
            IEnumerable<ClassificationType> availableClassificationTypes() => new List<ClassificationType> { classificationType };

            // The permission filter restricts the entries for the search in
            // GetClassificationParams. It is passed to the dialog again below.
            var dialog = GetClassificationParams(entryRestrictionFilter: ClassificationEntryFilters.GetUserClassificationFilter(permissionLevel));
            // This replaces the generic search from GetClassificationParams with one that also
            // restricts entries to the requested classification type. The search is OR over name,
            // code and description, and it is ANDed with the type and permission filters.
            dialog.Children.FilterBy((searchTerm, sortDescription, attributesToLoad) =>
                DbItemMapperBuilder.Create<ClassificationEntry>().Filter(DbFilter.For<ClassificationEntry>(builder => builder
                    .Where(e => e.ClassificationType).IsEqualTo(classificationType))
                    .And(ClassificationEntryFilters.GetUserClassificationFilter(permissionLevel))
                    .And(DbFilter.For<ClassificationEntry>(builder => builder
                        .Where(e => e.Name).Contains(searchTerm)
                        .Or(e => e.Code).Contains(searchTerm)
                        .Or(e => e.Description).Contains(searchTerm))))
                    .WithAttributes(attributesToLoad)
                    .SortBy(sortDescription.ToOrderByCollection())
                    .Get()
                    .ToList());

            var searchDialog = new SearchClassificationSingleDialogViewModel<ClassificationEntry, ClassificationEntry>(new SearchSingleDialogView(owner), callback, dialog, availableClassificationTypes, sqlExecuter, itemCache, boldManager, preferenceService, columnBuilderFactory, propertyMapperFactory, listExporter, ClassificationEntryFilters.GetUserClassificationFilter(permissionLevel));
            searchDialog.View.ShowDialog();
        }
        /// <summary>
        /// Shows a tender group selection dialog
        /// </summary>
        /// <param name="owner">The window that owns the dialog.</param>
        /// <param name="callback">A callback executed with the selected entry once the dialog's OK button is pressed.</param>
        public static void TenderGroupSingle(Window owner, Action<TenderGroup> callback)
        {
            var dialog = new TenderGroupEntryDialog(new SelectTenderGroupEntryDialogView(owner), callback);
            dialog.View.ShowDialog();
        }
        /// <summary>
        /// Shows a file  selection dialog for a given <see cref="TFile"/>.
        /// </summary>
        /// <param name="owner">The window that owns the dialog.</param>
        /// <param name="title">Title of the dialog.</param>
        /// <param name="callback">A callback executed with the selected entry once the dialog's OK button is pressed.</param>
        public static void FileMultiple<TFile>(Window owner, string title, Action<IList<TFile>> callback,
                                                                           Func<FileClassification, IList<TFile>> leavesFunc,
                                                                           Func<string, SortDescriptionCollection, ICollection<AttributeDefinition>, IList<TFile>> searchFilter,
                                                                           DbSelectAttributeDefinition filesCountAttribute,
                                                                           Action<IList<TFile>, ICollection<AttributeDefinition>> reloadAction,
                                                                           bool fade,
                                                                           ISqlExecuter sqlExecuter,
                                                                           IProject project,
                                                                           IInjectionFactory<IColumnBuilder<TFile>> columnBuilderFactory,
                                                                           IItemPropertyMapperFactory propertyMapperFactory, 
                                                                           IUserPreferenceService preferenceService,
                                                                           IInjectionFactory<IListExporter> listExporterFactory)
                                                                           where TFile : File, new()
        {
            var dialog = new SearchMultipleDialogViewModel<FileClassification, TFile>(new SearchMultipleDialogView(owner, title), callback, GetFileParams(leavesFunc, searchFilter, filesCountAttribute, reloadAction), new List<TFile>(), preferenceService, columnBuilderFactory, propertyMapperFactory, listExporterFactory);
            // Without an owner there is nothing to be modal over, so the dialog is shown modeless
            // and the fade flag is ignored.
            if (owner == null)
                DialogHelper.Show(dialog.View, dialog, true);
            else
                DialogHelper.ShowModal(dialog.View, owner, fade);
        }

        public static void FileClassificationMultiple(Window owner, Action<IList<FileClassification>> callback, ISqlExecuter sqlExecuter, IProject project, IUserPreferenceService preferenceService, IInjectionFactory<IColumnBuilder<FileClassification>> columnBuilderFactory, IItemPropertyMapperFactory propertyMapperFactory, IInjectionFactory<IListExporter> listExporterFactory, List<FileClassification> limitTo = null, IEnumerable<FileClassification> defaultSelection = null)
        {
            var dialogParams = GetFileClassificationParams();
            var selectedFileClassifications = limitTo ?? new List<FileClassification>();
            dialogParams.Children.LimitTo(selectedFileClassifications);

            if (selectedFileClassifications.Any())
                dialogParams.ShowListOnly();
            
            // The default selection is copied to a list. A null value becomes an empty list, which
            // means no preselection.
            var defaultSelectionList = defaultSelection?.ToList() ?? new List<FileClassification>();

            // All tree items are loaded up front because the leaves of a classification are its
            // in-memory Subclassifications.
            new SearchMultipleDialogViewModel<FileClassification, FileClassification>(new SearchMultipleDialogView(owner, Language.GetLang("LANG_CHOOSE_FILE_CLASSIFICATIONS")), callback, dialogParams, defaultSelectionList, preferenceService, columnBuilderFactory, propertyMapperFactory, listExporterFactory, treeLoadingStrategy:  TreeLoadingStrategy.AllTreeItems).View.ShowDialog();
        }

        private static TreeListSelectionDialogParameters<FileClassification, TFile> GetFileParams<TFile>(Func<FileClassification, IList<TFile>> leavesFunc, Func<string, SortDescriptionCollection, ICollection<AttributeDefinition>, IList<TFile>> searchFilter, DbSelectAttributeDefinition filesCountAttribute, Action<IList<TFile>, ICollection<AttributeDefinition>> reloadAction)
                                                                                           where TFile : File, new()
        {
            var fileSelectionDialogParams = new TreeListSelectionDialogParameters<FileClassification, TFile>(sqlExecuter: new SqlExecuter(ErrorHandling.UI), project: ProjectBase.CurrentInstance);

            // This is a synthetic node for files without a classification: leavesFunc is called
            // with null to fetch them. Position 1000 is meant to sort it after real
            // classifications. It keeps its ParentId at the default, so when that default is 0 it
            // sits at root level.
            var unCategorized = new FileClassification { Name = "[" + Language.GetLang("LANG_UNCATEGORIZED") + "]", Position = 1000, Files = leavesFunc(null).Cast<Domain.File>().AsList(), Id = -1 };

            // The uncategorized node is added after the database query, so it never carries the
            // runtime count attribute. getCount and leaves below treat it separately for this
            // reason.
            var allClassifications = DbItemMapperBuilder.Create<FileClassification>().WithRuntimeAttribute(filesCountAttribute).Get().Union(new[] { unCategorized }).AsList();

            // Id -1 marks the synthetic "uncategorized" node built above. Stored classifications
            // are assumed never to use -1, otherwise they would be treated as uncategorized and
            // lose their database count.
            bool isUncategorizedFileClassification(FileClassification fc) => fc.Id == -1;
            // The uncategorized node has no runtime count column, so its count comes from the
            // files loaded into it. Every other node reads the files count attribute, which must
            // have been loaded with WithRuntimeAttribute, or the cast fails.
            int getCount(FileClassification fc) => isUncategorizedFileClassification(fc) ? fc.Files.Count : (int)fc.GetValue(filesCountAttribute);

            // The classifications are loaded once, and this list is reused each time the source is
            // read.
            fileSelectionDialogParams.Parents
                .UsingSource(() => allClassifications)
                .WithDescription(x => $"{x.FullName} ({getCount(x)})")
                .SearchBy((FileClassification x, string searchTerm) => x.FullName.ToLower().Contains(searchTerm.ToLower()))
                .RootName(Language.GetLang("LANG_MIDAFEN_FOLDERS_CATEGORY"))
                .RootLevelSelector(x => x.ParentId == 0)
                .ChildrenSelector((parent, child) => parent.Id == child.ParentId)
                .SortBy(x => x.Position)
                .BoldWhen(x => getCount(x) > 0);

            fileSelectionDialogParams.Children
                .WithDescription(x => x.Name)
                .SearchBy((TFile x, string searchTerm) => x.Name.ToLower().Contains(searchTerm.ToLower()))
                .SortBy(x => x.Name)
                .DefaultColumns(cb => cb.SetDefaultColumn<string>(x => x.Name))
                .FilterBy(searchFilter)
                .ReloadBy(reloadAction)
                .ItalicWhen(x => true);

            // The uncategorized node's files were already fetched when it was built, so they are
            // reused here instead of calling leavesFunc again. This only works if leavesFunc(null)
            // returned TFile instances, because the Cast will fail otherwise.
            IList<TFile> leaves(FileClassification fc) => isUncategorizedFileClassification(fc) ? fc.Files.Cast<TFile>().AsList() : leavesFunc(fc);

            // The leaves are fetched per classification, and searching happens only through
            // FilterBy on the children.
            fileSelectionDialogParams.Leaves(leaves).NoSearch();

            return fileSelectionDialogParams;
        }

        private static TreeListSelectionDialogParameters<ClassificationEntry, ClassificationEntry> GetClassificationParams(DbFilter entryRestrictionFilter)
        {
            var classificationSelectionDialogParams = new TreeListSelectionDialogParameters<ClassificationEntry, ClassificationEntry>(sqlExecuter: new SqlExecuter(ErrorHandling.UI), project: ProjectBase.CurrentInstance);

            classificationSelectionDialogParams.Parents
                .WithDescription(x => x.CodeAndName)
                .SearchBy((ClassificationEntry x, string searchTerm) => x.CodeAndName.ToLower().Contains(searchTerm.ToLower()))
                .RootName(Language.GetLang("LANG_CLASSIFICATION_LEVELS"))
                .RootLevelSelector(x => !x.ParentId.HasValue)
                .ChildrenSelector((parent, child) => parent.Id == child.ParentId)
                .SortBy(x => x.CodeAndName)
                .BoldWhen(x => x.ArticlesCount > 0);

            classificationSelectionDialogParams.Children
                .WithDescription(x => x.CodeAndName)
                .SearchBy((ClassificationEntry x, string searchTerm) => x.CodeAndName.ToLower().Contains(searchTerm.ToLower()))
                .SortBy(x => x.Code)
                .DefaultColumns(cb =>
                {
                    cb.SetDefaultColumn<string>(x => x.Code);
                    cb.SetDefaultColumn<string>(x => x.Name);
                    cb.SetDefaultColumn<string>(x => x.Description);
                })
                .FilterBy((searchTerm, sortDescription, attributesToLoad) =>
                    DbItemMapperBuilder.Create<ClassificationEntry>().GetItems(attributesToLoad, ClassificationRestrictionAndSearchFilter(entryRestrictionFilter, searchTerm), 0, 0, sortDescription.ToOrderByCollection()));

            // Classification entries have no leaf level. Every entry is a parent or a child, so an
            // empty list is returned.
            classificationSelectionDialogParams.Leaves(x => new List<ClassificationEntry>()).NoSearch();

            return classificationSelectionDialogParams;
        }

        private static DbFilter ClassificationRestrictionAndSearchFilter(DbFilter entryRestrictionFilter, string searchTerm)
        {
            // The search term is wrapped in % for substring matching, and ILIKE makes the match
            // case-insensitive in PostgreSQL. An empty term therefore matches every entry that
            // passes the restriction filter.
            return DbFilter.And(entryRestrictionFilter, new DbFilter(new DbFilterAttribute(LegacyItemPropertyMapperFactory.Create<ClassificationEntry>().GetDbProperty(x => x.Name), "ILIKE", "%" + searchTerm + "%"))
                .Or            (new DbFilterAttribute(LegacyItemPropertyMapperFactory.Create<ClassificationEntry>().GetDbProperty(x => x.Code), "ILIKE", "%" + searchTerm + "%"))
                .Or            (new DbFilterAttribute(LegacyItemPropertyMapperFactory.Create<ClassificationEntry>().GetDbProperty(x => x.Description), "ILIKE", "%" + searchTerm + "%")));
        }

        private static TreeListSelectionDialogParameters<ArticleLevel, Article> GetArticleParams(DbSelectAttributeDefinition countDef, DbFilter filter = null)
        {
            var articleSelectionDialogParams = new TreeListSelectionDialogParameters<ArticleLevel, Article>(sqlExecuter: new SqlExecuter(ErrorHandling.UI), project: ProjectBase.CurrentInstance);

            // A null filter becomes an empty DbFilter, so the And calls in the search and leaf
            // filters below always receive a filter object.
            filter = filter ?? new DbFilter();

            articleSelectionDialogParams.Parents
                .UsingSource(() => DbItemMapperBuilder.Create<ArticleLevel>().WithRuntimeAttribute(countDef).Get().AsList())
                .WithDescription(x => "{0} ({1})".FormatWith(x.Number + "- " + x.Name, x.GetValue(countDef)))
                .SearchBy((ArticleLevel x, string searchTerm) => x.Name.ToLower().Contains(searchTerm.ToLower()))
                .RootName(Language.GetLang("LANG_REPORT_ARTICLE_LEVEL"))
                .RootLevelSelector(x => !x.ParentId.HasValue)
                .ChildrenSelector((parent, child) => parent.Id == child.ParentId)
                .SortBy(x => x.Number)
                .BoldWhen(x => (int)x.GetValue(countDef) > 0);

            // Search matches any of name, number or BIM id, and the OR group is then ANDed with
            // the caller's filter. Without the And, search results would ignore the limits that
            // the tree applies.
            var searchItemsDbFilterFunc = new Func<string, DbFilter>(searchTerm =>
            {
                var mapper = LegacyItemPropertyMapperFactory.Create<Article>();
                return new DbFilter(new DbFilterAttribute(mapper.GetDbProperty(x => x.Name), "ILIKE", "%" + searchTerm + "%"))
                    .Or(        new DbFilterAttribute(mapper.GetDbProperty(x => x.Number), "ILIKE", "%" + searchTerm + "%"))
                    .Or(        new DbFilterAttribute(mapper.GetDbProperty(x => x.BimId), "ILIKE", "%" + searchTerm + "%"))
                    .And(       filter);
            });

            articleSelectionDialogParams.Children
                .WithDescription(x => x.NumberAndName)
                .SearchBy((Article x, string searchTerm) => x.NumberAndName.ToLower().Contains(searchTerm.ToLower()))
                .SortBy(x => x.Number)
                .DefaultColumns(cb =>
                {
                    cb.SetDefaultColumn<string>(x => x.Number);
                    cb.SetDefaultColumn<string>(x => x.Name);
                    cb.SetDefaultColumn<Responsibility, string>(x => x.Responsibility, r => r.Code);
                })
                .FilterBy((searchTerm, sortDescription, attributesToLoad) =>
                    DbItemMapperBuilder.Create<Article>().GetItems(attributesToLoad, searchItemsDbFilterFunc(searchTerm), 0, 0, sortDescription.ToOrderByCollection()));

            var builder = DbItemMapperBuilder.Create<Article>();
            // The level id is formatted straight into raw SQL, and the shared filter is then ANDed
            // on. As a result, the leaves under a level honour the same responsibility or
            // permission limits as the search and the counts.
            Func<ArticleLevel, DbFilter> filterFunc = x => new DbFilter("(level_id = {0})".FormatWith(x.Id)).And(filter);
            articleSelectionDialogParams.Leaves(x => builder.GetItems(builder.GetDefaultAttributeDefinitions(), filterFunc(x)))
                .ChildrenCount(x => (int)x.GetValue(countDef))
                .NoSearch();

            return articleSelectionDialogParams;
        }

        private static TreeListSelectionDialogParameters<ArticleLevel, Product> GetProductParams(DbContextSelectAttributeDefinition countDef, DbFilter filter = null)
        {
            var articleSelectionDialogParams = new TreeListSelectionDialogParameters<ArticleLevel, Product>(sqlExecuter: new SqlExecuter(ErrorHandling.UI), project: ProjectBase.CurrentInstance);

            filter = filter ?? new DbFilter();

            articleSelectionDialogParams.Parents
                .UsingSource(() => DbItemMapperBuilder.Create<ArticleLevel>().WithRuntimeAttribute(countDef).Get().AsList())
                .WithDescription(x => "{0} ({1})".FormatWith(x.Number + "- " + x.Name, x.GetValue(countDef)))
                .SearchBy((ArticleLevel x, string searchTerm) => x.Name.ToLower().Contains(searchTerm.ToLower()))
                .RootName(Language.GetLang("LANG_REPORT_ARTICLE_LEVEL"))
                .RootLevelSelector(x => !x.ParentId.HasValue)
                .ChildrenSelector((parent, child) => parent.Id == child.ParentId)
                .SortBy(x => x.Number)
                .BoldWhen(x => (int)x.GetValue(countDef) > 0);

            var searchProductsDbFilterFunc = new Func<string, DbFilter>(searchTerm =>
            {
                var mapper = LegacyItemPropertyMapperFactory.Create<Product>();
                return new DbFilter(new DbFilterAttribute(mapper.GetDbProperty(x => x.Name), "ILIKE", "%" + searchTerm + "%"))
                    .Or(        new DbFilterAttribute(mapper.GetDbProperty(x => x.Number), "ILIKE", "%" + searchTerm + "%"))
                    .And(       filter);
            });

            articleSelectionDialogParams.Children
                .WithDescription(x => x.NumberAndName)
                .SearchBy((Product x, string searchTerm) => x.NumberAndName.ToLower().Contains(searchTerm.ToLower()))
                .SortBy(x => x.Name)
                .DefaultColumns(cb =>
                {
                    cb.SetDefaultColumn<string>(x => x.Number);
                    cb.SetDefaultColumn<string>(x => x.Name);
                })
                .FilterBy((searchTerm, sortDescription, attributesToLoad) =>
                    DbItemMapperBuilder.Create<Product>().GetItems(attributesToLoad, searchProductsDbFilterFunc(searchTerm), 0, 0, sortDescription.ToOrderByCollection()));

            var builder = DbItemMapperBuilder.Create<Product>();
            // Products have no level of their own, so they are matched to a level through their
            // article's level_id. The permission filter is ANDed on so that the leaves match the
            // count shown on the level.
            Func<ArticleLevel, DbFilter> filterFunc = x => new DbFilter("product.article_id IN (select a.article_id FROM article a WHERE a.level_id =" + x.Id + ")").And(filter);
            articleSelectionDialogParams.Leaves(x => builder.GetItems(builder.GetDefaultAttributeDefinitions(), filterFunc(x)))
                .ChildrenCount(x => (int)x.GetValue(countDef))
                .NoSearch();

            return articleSelectionDialogParams;
        }

        private static TreeListSelectionDialogParameters<FileClassification, FileClassification> GetFileClassificationParams()
        {
            var classificationSelectionDialogParams = new TreeListSelectionDialogParameters<FileClassification, FileClassification>(sqlExecuter: new SqlExecuter(ErrorHandling.UI), project: ProjectBase.CurrentInstance);

            // The service is resolved once and captured by the source lambda.
            var service = DI.Container.Instance.Get<IFileClassificationService>();

            classificationSelectionDialogParams.Parents
                .UsingSource(() => service.GetAll().AsList())
                .RootLevelSelector(x => x.ParentId == 0)
                .SortBy(x => x.Position)
                .WithDescription(x => x.Name)
                .SearchBy((FileClassification x, string searchTerm) => x.Name.ToLower().Contains(searchTerm.ToLower()))
                .RootName(Language.GetLang("LANG_FILE_CLASSIFICATION"));

            classificationSelectionDialogParams.Children
                .SortBy(x => x.Name)
                .DefaultColumns(cb => cb.SetDefaultColumn<string>(x => x.Name))
                .WithDescription(x => x.Name)
                .SearchBy((fc, term) => fc.Name.Contains(term));

            // Subclassifications act as the selectable leaves, and the loading strategy above
            // keeps them in memory.
            classificationSelectionDialogParams.Leaves(parent => parent.Subclassifications);

            return classificationSelectionDialogParams;
        }

    }
}
