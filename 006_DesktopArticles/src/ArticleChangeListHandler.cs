/*
 * Starts a change list automatically when the user runs an add, edit or delete command on
 * articles, sub-articles, occurrences, products or occurrence data. OnActivate attaches one
 * handler per entity type to the Add, Edit and Delete execute events of the perspective scope, and
 * OnDeactivate detaches the same fifteen subscriptions. Each handler asks the base class to start
 * a change list only when no logging is running yet and the change list service forces logging for
 * the matching change list type.
 */
using System;
using Desktop.Common.ChangeList;
using Domain;
using Domain.Services.ChangeLists;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;

namespace Desktop.Articles
{
    public sealed class ArticleChangeListHandler : ChangeListHandlerBase
    {
        /// <summary>
        /// Both services go to the base class still wrapped in Lazy, so neither is resolved in this
        /// constructor.
        /// </summary>
        public ArticleChangeListHandler(Lazy<IChangeListService> changeListService, Lazy<IDialogService> dialogService)
            : base(changeListService, dialogService)
        {
        }

        /// <summary>
        /// Returns StructuresModule as this handler's module type, although the handlers below also
        /// cover occurrences and occurrence data.
        /// </summary>
        public override Common.Perspective.ModuleType Type
        {
            get
            {
                return Common.Perspective.ModuleType.StructuresModule;
            }
        }

        /// <summary>
        /// Add, Edit and Delete share one handler per entity type. OnDeactivate must remove exactly
        /// these subscriptions: a second OnActivate without an OnDeactivate in between would attach
        /// every handler twice, and a line added here without its twin there leaves that handler
        /// attached.
        /// </summary>
        public override void OnActivate(Mediator perspectiveScope)
        {
            perspectiveScope.For<Article>().Add.ExecuteEvent += OnExecuteArticleChange;
            perspectiveScope.For<Article>().Edit.ExecuteEvent += OnExecuteArticleChange;
            perspectiveScope.For<Article>().Delete.ExecuteEvent += OnExecuteArticleChange;

            perspectiveScope.For<SubArticle>().Add.ExecuteEvent += OnExecuteSubArticleChange;
            perspectiveScope.For<SubArticle>().Edit.ExecuteEvent += OnExecuteSubArticleChange;
            perspectiveScope.For<SubArticle>().Delete.ExecuteEvent += OnExecuteSubArticleChange;
            
            perspectiveScope.For<Occurrence>().Add.ExecuteEvent += OnExecuteOccurrenceChange;
            perspectiveScope.For<Occurrence>().Edit.ExecuteEvent += OnExecuteOccurrenceChange;
            perspectiveScope.For<Occurrence>().Delete.ExecuteEvent += OnExecuteOccurrenceChange;

            perspectiveScope.For<Product>().Add.ExecuteEvent += OnExecuteProductChange;
            perspectiveScope.For<Product>().Edit.ExecuteEvent += OnExecuteProductChange;
            perspectiveScope.For<Product>().Delete.ExecuteEvent += OnExecuteProductChange;

            perspectiveScope.For<OccurrenceData>().Add.ExecuteEvent += OnExecuteOccurrenceDataChange;
            perspectiveScope.For<OccurrenceData>().Edit.ExecuteEvent += OnExecuteOccurrenceDataChange;
            perspectiveScope.For<OccurrenceData>().Delete.ExecuteEvent += OnExecuteOccurrenceDataChange;
        }

        public override void OnDeactivate(Mediator perspectiveScope)
        {
            perspectiveScope.For<Article>().Add.ExecuteEvent -= OnExecuteArticleChange;
            perspectiveScope.For<Article>().Edit.ExecuteEvent -= OnExecuteArticleChange;
            perspectiveScope.For<Article>().Delete.ExecuteEvent -= OnExecuteArticleChange;

            perspectiveScope.For<SubArticle>().Add.ExecuteEvent -= OnExecuteSubArticleChange;
            perspectiveScope.For<SubArticle>().Edit.ExecuteEvent -= OnExecuteSubArticleChange;
            perspectiveScope.For<SubArticle>().Delete.ExecuteEvent -= OnExecuteSubArticleChange;
            
            perspectiveScope.For<Occurrence>().Add.ExecuteEvent -= OnExecuteOccurrenceChange;
            perspectiveScope.For<Occurrence>().Edit.ExecuteEvent -= OnExecuteOccurrenceChange;
            perspectiveScope.For<Occurrence>().Delete.ExecuteEvent -= OnExecuteOccurrenceChange;

            perspectiveScope.For<Product>().Add.ExecuteEvent -= OnExecuteProductChange;
            perspectiveScope.For<Product>().Edit.ExecuteEvent -= OnExecuteProductChange;
            perspectiveScope.For<Product>().Delete.ExecuteEvent -= OnExecuteProductChange;

            perspectiveScope.For<OccurrenceData>().Add.ExecuteEvent -= OnExecuteOccurrenceDataChange;
            perspectiveScope.For<OccurrenceData>().Edit.ExecuteEvent -= OnExecuteOccurrenceDataChange;
            perspectiveScope.For<OccurrenceData>().Delete.ExecuteEvent -= OnExecuteOccurrenceDataChange;
        }

        /// <summary>
        /// Article changes count as structure changes. The &amp;&amp; checks the shared
        /// ChangeListState first, so once a change list is running the service is not asked at all
        /// and no second change list is started.
        /// </summary>
        private void OnExecuteArticleChange(ExecuteEventArgs<Article> eventArgs)
        {
            if (!ChangeListState.Instance.IsLoggingStarted &&
                ChangeListService.Value.IsForceLoggingEnabled(ChangeListType.Structures))
            {
                StartChangeList(eventArgs);
            }
        }

        private void OnExecuteSubArticleChange(ExecuteEventArgs<SubArticle> eventArgs)
        {
            if (!ChangeListState.Instance.IsLoggingStarted &&
                ChangeListService.Value.IsForceLoggingEnabled(ChangeListType.Structures))
            {
                StartChangeList(eventArgs);
            }
        }

        /// <summary>
        /// Occurrences are checked against the Occurrences change list type rather than Structures,
        /// so forcing logging for structures alone does not start a change list here.
        /// </summary>
        private void OnExecuteOccurrenceChange(ExecuteEventArgs<Occurrence> eventArgs)
        {
            if (!ChangeListState.Instance.IsLoggingStarted &&
                ChangeListService.Value.IsForceLoggingEnabled(ChangeListType.Occurrences))
            {
                StartChangeList(eventArgs);
            }
        }

        /// <summary>
        /// Products, like articles and sub-articles, fall under the Structures type.
        /// </summary>
        private void OnExecuteProductChange(ExecuteEventArgs<Product> eventArgs)
        {
            if (!ChangeListState.Instance.IsLoggingStarted &&
                ChangeListService.Value.IsForceLoggingEnabled(ChangeListType.Structures))
            {
                StartChangeList(eventArgs);
            }
        }

        /// <summary>
        /// Occurrence data is checked against its own OccurrenceData change list type.
        /// </summary>
        private void OnExecuteOccurrenceDataChange(ExecuteEventArgs<OccurrenceData> eventArgs)
        {
            if (!ChangeListState.Instance.IsLoggingStarted &&
                ChangeListService.Value.IsForceLoggingEnabled(ChangeListType.OccurrenceData))
            {
                StartChangeList(eventArgs);
            }
        }
    }
}
