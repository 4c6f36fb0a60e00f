/*
 * Creates a component occurrence from an article and selects it in the system browser. The command
 * is enabled when either no article or exactly one article without the IsNew flag is selected, and
 * permissions suffice: every selected article must grant limited permission, or, with nothing
 * selected, the user's equipment rights must. ExecuteCore uses the selected article directly;
 * otherwise it opens a single-article picker, filtered by the selected classification entry when
 * that entry is an item classification. CreateComponentForArticle saves the new occurrence,
 * reloads it, makes the system browser visible and selects the occurrence.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.CommonDialogs;
using Desktop.Common.MainViews;
using Desktop.Common.Systems.Commands.Dialog;
using Desktop.Common.Systems.SystemBrowser;
using Domain;
using Domain.Services.Components;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.Data;
 
namespace Desktop.Common.Systems.Commands
{
    public class CreateComponentCommand : DesktopCommand
    {
        private readonly IComponentFactory componentFactory;
        private readonly IProject project;
        private readonly IDbItemMapperBuilderFactory builderFactory;
        private readonly IPerspectiveModule module;
        private readonly IUserPermission userPermission;
        /// <summary>
        /// Lazy, so the dialog service is created only on the path where no article is selected.
        /// </summary>
        private readonly System.Lazy<ICommonArticleDialogs> articleDialogs;
        private readonly ISqlExecuter sqlExecuter;
 
        public CreateComponentCommand(
            Mediator scope,
            IComponentFactory componentFactory,
            IProject project,
            IDbItemMapperBuilderFactory  builderFactory,
            IPerspectiveModule module,
            IUserPermission userPermission,
            System.Lazy<ICommonArticleDialogs> articleDialogs,
            ISqlExecuter sqlExecuter)
            : base(scope)
        {
            this.componentFactory = componentFactory;
            this.project = project;
            this.builderFactory = builderFactory;
            this.module = module;
            this.userPermission = userPermission;
            this.articleDialogs = articleDialogs;
            this.sqlExecuter = sqlExecuter;
            
            // Both helper checks read the article selection and the articles' permissions, so
            // either change triggers a re-evaluation.
            RefreshCanExecuteWhenSelectionChange<Article>();
            RefreshCanExecuteWhenItemChange<Article>();
        }
 
        public override string Title => Torvoza.Galtenix.Language.Language.GetLang("LANG_NEW_COMPONENT");
 
        protected override bool CanExecuteCore(object parameter)
        {
            bool btn1Hide = this.HasValidSelection();
            bool btn2Hide = this.HasSufficientPermissions();
 
            return btn1Hide && btn2Hide;
        }
 
        protected override void ExecuteCore(object parameter)
        {
            // The conditions from CanExecuteCore are checked again here, so nothing happens if
            // they no longer hold at execution time.
            if (this.HasValidSelection() && this.HasSufficientPermissions())
            {
                // After HasValidSelection passes, at most one article is selected, so this is
                // either that article or null.
                Article article = this.Scope.For<Article>().Selection.Get().FirstOrDefault();
                if (article == null)
                {
                    DbFilter filter = null;
                    ClassificationEntry classification = this.Scope.For<ClassificationEntry>().Selection.Get().FirstOrDefault();
                    // The null-conditional chain compared with true treats a missing entry or
                    // missing type as false, leaving the filter null.
                    if (classification?.ClassificationType?.IsItemClassification == true)
                    {
                        filter = ClassificationEntryFilters.GetArticlesFilter(classification, ClassificationEntryFilters.IncludeIndirectMatches.Yes);
                    }
 
                    // A null filter becomes Maybe Nothing, so the picker is unfiltered; the chosen
                    // article continues into CreateComponentForArticle.
                    this.articleDialogs.Value.SelectSingleArticleWithLimitedPermission(
                        chosenArticle => this.CreateComponentForArticle(chosenArticle),
                        filter ?? Infrastructure.Syntax.Maybe<DbFilter>.Nothing);
                }
                else
                {
                    this.CreateComponentForArticle(article);
                }
            }
        }
 
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new StaticRules.HasAtLeastLimitedEquipmentPermission(userPermission)
            };
        }
 
        private void CreateComponentForArticle(Article selectedArticle)
        {
            var occurrence = this.componentFactory.CreateComponentFromArticle(selectedArticle, this.project, null);
            // A new persister is built for each save from the Occurrence mapper and the injected
            // SQL executer; if the add operation returns false, no reload, navigation or selection
            // happens.
            if (!this.Scope.For<Occurrence>().Add.Execute(
                new[] { occurrence },
                dummy => new DbItemPersisterBase<Occurrence>(DbItemMapperManager.GetInstance<Occurrence>(), sqlExecuter).Save(occurrence)))
            {
                return;
            }
 
            // Refreshes the saved occurrence through the Occurrence mapper builder before it is
            // shown.
            this.builderFactory.Get<Occurrence>().Reload(occurrence);
 
            if (!this.module.Views.IsVisible<SystemBrowserViewModel>())
            {
                this.module.Views.Show(typeof(SystemBrowserViewModel));
            }
 
            // The selection is set only after the system browser has been made visible.
            this.Scope.For<Occurrence>().Selection.Set(occurrence);
        }
 
        private bool HasValidSelection()
        {
            var articles = this.Scope.For<Article>().Selection.Get();
 
            // True for an empty selection, which leads to the picker, or exactly one article not
            // flagged IsNew. Two selected articles, or one new article, give false.
            return !articles.Any() || articles.Count == 1 && !articles.First().IsNew;
        }
 
        private bool HasSufficientPermissions()
        {
            var articles = this.Scope.For<Article>().Selection.Get();
            // With no selected articles, the check falls back to the user's equipment rights.
            if (articles.Any())
            {
                return articles.All(article => article.UserPermission.HasLimitedPermission());
            }
 
            return userPermission.EquipmentRights.HasLimitedPermission();
        }
    }
}
