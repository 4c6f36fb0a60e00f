/*
 * Shows and saves dynamic-GUI field data for a selection of articles. The constructor copies the
 * given articles into an observable list. Load then builds one field data manager per article, a
 * view filter from FilterManager and the list of article ids. LoadArticles swaps the selection,
 * reruns Load and raises change notices for those three properties. Read-only state, the label and
 * both save paths are worked out from the current list, and saving runs through the scope's edit
 * command for article field data managers.
 */
namespace Desktop.Common.Specification.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Desktop.Common.DynGui;
    using Desktop.Common.Managers;
    using Domain;
    using Domain.Services.DynGUI;
    using Frontend.Infrastructure.Notification;
    using Frontend.WPF.Services;
    using Infrastructure.Extensions;
    using Languages;

    public class ArticleSpecificationViewModel : DynGuiControlViewModel
    {
        /// <summary>
        /// Holds a copy of the selection, so clearing it in AskToSave or LoadArticles does not
        /// touch the collection the caller passed in.
        /// </summary>
        readonly ObservableCollection<Article> articles;
        private readonly Mediator scope;
        private readonly IMessageBoxService messageBoxService;
        private readonly Func<IArticleFieldDataManager> articleFieldDataManagerFunc;

        public ArticleSpecificationViewModel(
            Mediator scope,
            IUser user,
            IEnumerable<Article> articles,
            IArticleLevelInheritedPropertiesManager articleLevelInheritedPropertiesManager,
            IMessageBoxService messageBoxService,
            Func<IArticleFieldDataManager> articleFieldDataManagerFunc)
            : base(user.ArticleSpecificationFlags)
        {
            this.scope = scope;
            this.articles = new ObservableCollection<Article>(articles);
            this.messageBoxService = messageBoxService;
            this.articleFieldDataManagerFunc = articleFieldDataManagerFunc;
            this.FilterManager = articleLevelInheritedPropertiesManager;
        }

        public IArticleLevelInheritedPropertiesManager FilterManager { get; private set; }

        public override bool IsReadOnly
        {
            get
            {
                // With no articles there is nothing to edit, so the control is read-only.
                if (articles.Empty())
                {
                    return true;
                }

                // One article whose permission level ranks above Write is enough to make the whole
                // selection read-only.
                return articles.Any(a => a.UserPermission > PermissionLevel.Write);
            }
        }

        public override string Label
        {
            get
            {
                if (articles.Empty())
                {
                    return Language.GetLang("LANG_NO_SELECTION");
                }

                const int MaxLength = 40;

                return string
                    .Join(
                        ", ",
                        articles.Count <= 2 ?
                            articles.Select(a => a.NumberAndName) :
                            articles.Select(a => a.Number))
                    .Truncate(MaxLength);
            }
        }

        public override void AskToSave()
        {
            if (!HasUnsavedChanges() || IsReadOnly)
            {
                return;
            }

            if (messageBoxService.Confirm(
                Language.GetLang("LANG_DATA_CHANGED_DESC"),
                Language.GetLang("LANG_ARTICLE_SPECIFICATION") + ":  " + Language.GetLang("LANG_DATA_CHANGED_CAPTION")))
            {
                DoSave();
            }

            // The selection is cleared whether the user confirmed or declined. It is kept only
            // when the early return above was taken.
            articles.Clear();
        }

        public override void Save()
        {
            if (!HasUnsavedChanges() || IsReadOnly)
            {
                return;
            }

            DoSave();
        }

        public bool HasUnsavedChanges()
        {
            return
                articles.Any() &&
                FieldDataBinder != null &&
                FieldDataBinder.HasAnyFieldDataChanged();
        }

        public override void Load()
        {
            // Creates a fresh manager per article from the factory, in the same order as the
            // articles and VOItems.
            FieldDataManagers = articles
                .Select(a => articleFieldDataManagerFunc())
                .Cast<IFieldDataManager>()
                .ToList();

            ViewFilter = GetViewFilter(articles);

            VOItems = articles.Select(a => a.Id).ToList();
        }

        public void LoadArticles(IEnumerable<Article> newArticles)
        {
            articles.Clear();
            articles.AddRangeUnique(newArticles);
            Load();

            // These notices are raised only after Load has set all three properties, so bindings
            // see a matching set.
            Notify(() => FieldDataManagers);
            Notify(() => ViewFilter);
            Notify(() => VOItems);
        }

        IViewFilter GetViewFilter(IList<Article> articlelist)
        {
            if (articlelist.Empty())
            {
                // No articles means no filter, and FilterManager is not asked.
                return null;
            }

            return FilterManager.GetViewFilter(articlelist);
        }

        void DoSave()
        {
            var itemsToSave = FieldDataBinder.Managers.OfType<IArticleFieldDataManager>();
            // Only the binder's article managers are saved, and the edit command hands each one to
            // FieldDataBinder.SaveItem. A false result shows the saving-failed message.
            if (!scope.For<IArticleFieldDataManager>().Edit.Execute(itemsToSave,
                x => FieldDataBinder.SaveItem(x),
                this
                ))
            {
                messageBoxService.Error(Language.GetLang("LANG_SAVING_DYN_GUI_FAILED"));
            }
        }
    }
}
