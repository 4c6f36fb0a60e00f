/*
 * Opens dialogs for picking article levels, either one at a time or several at once. Single
 * selection shows ArticleLevelEntryDialog modally, with a title saying a level must be chosen. The
 * callback there runs only after OK on a childless level. Multiple selection builds tree-list
 * parameters with children sorted by full number. It then shows a search dialog view model that
 * loads the tree lazily, starts with no preselected levels, and is given a predicate that accepts
 * only a non-null, non-empty selection. Every dependency held by this service is passed through to
 * one of these two dialogs.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Articles;
using Desktop.Common.Search;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Infrastructure.Preferences;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Language = Languages.Language;

namespace Desktop.Common.Dialogs.Articles
{
    public class ArticleLevelSelectionDialogService : IArticleLevelSelectionDialogService
    {
        private readonly IGaltenixClientApplication galtenixApplication;
        private readonly IDbItemBuilder<ArticleLevel> levelBuilder;
        private readonly ISqlExecuter sqlExecute;
        private readonly IProject project;
        private readonly IUserPreferenceService preferenceService;
        private readonly IDialogHelper dialogHelper;
        private readonly IInjectionFactory<IColumnBuilder<ArticleLevel>> columnBuilderFactory;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;
        private readonly IInjectionFactory<IListExporter> listExporterFactory;

        public ArticleLevelSelectionDialogService(IGaltenixClientApplication galtenixApplication, IDbItemBuilder<ArticleLevel> levelBuilder, ISqlExecuter sqlExecute, IProject project, IUserPreferenceService preferenceService, IDialogHelper dialogHelper, IInjectionFactory<IColumnBuilder<ArticleLevel>> columnBuilderFactory, IItemPropertyMapperFactory propertyMapperFactory, IInjectionFactory<IListExporter> listExporterFactory)
        {
            this.galtenixApplication = galtenixApplication;
            this.levelBuilder = levelBuilder;
            this.sqlExecute = sqlExecute;
            this.project = project;
            this.preferenceService = preferenceService;
            this.dialogHelper = dialogHelper;
            this.columnBuilderFactory = columnBuilderFactory;
            this.propertyMapperFactory = propertyMapperFactory;
            this.listExporterFactory = listExporterFactory;
        }

        public void SelectArticleLevel(Action<ArticleLevel> onSelectedCallback)
        {
            // This title replaces the dialog's default title for this path.
            var levelEntryDialog = new ArticleLevelEntryDialog(onSelectedCallback, levelBuilder, propertyMapperFactory, Language.GetLang("LANG_YOU_MUST_SELECT_AN_ARTICLE_LEVEL"));
            dialogHelper.ShowModal(levelEntryDialog.View);
        }

        public void SelectMultipleArticleLevels(Action<IEnumerable<ArticleLevel>> onOkCallback)
        {
            var treeListSelectionDialogParameters = new TreeListSelectionDialogParameters<ArticleLevel, ArticleLevel>(sqlExecute, project);
            // Children sort by FullNumber, not by Number as in the article tree.
            treeListSelectionDialogParameters.Children.SortBy(al => al.FullNumber);

            // The main window goes to the view together with the title. An empty list means
            // nothing starts selected. The lambda is true only for a non-null selection with at
            // least one level. TreeLoadingStrategy.Lazy chooses lazy loading of the tree.
            var viewModel = new SearchMultipleDialogViewModel<ArticleLevel, ArticleLevel>(new SearchMultipleDialogView(galtenixApplication.MainWindow, Language.GetLang("LANG_CHOOSE_ARTICLE_LEVEL")), onOkCallback, selectedEntities => selectedEntities != null && selectedEntities.Count > 0, treeListSelectionDialogParameters, new List<ArticleLevel>(), preferenceService, columnBuilderFactory, propertyMapperFactory, listExporterFactory, TreeLoadingStrategy.Lazy);
            // Modal, so control returns only after the dialog closes.
            dialogHelper.ShowModal(viewModel.View);
        }
    }
}
