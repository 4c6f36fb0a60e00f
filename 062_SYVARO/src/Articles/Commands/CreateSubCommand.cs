/*
 * Links an existing article as a sub-article of the single selected article. CanExecute applies
 * the same gate as CreateChildArticleCommand: one saved selected article whose permission is at
 * most ReadWrite. Execute opens the single-article picker with CreateSub as the callback.
 * CreateSub builds a SubArticle with quantity 1 and CalculateQuantity enabled, focuses the subs
 * list, and saves it through the Add pipeline. When the save succeeds, the new sub-article is
 * selected.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Domain;
using Infrastructure.ORM;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Desktop.Common.Notification;
using SYVARO.Articles.ViewModels;
using StaticRules = Desktop.Common.Commands.StaticRules;
using Article = Domain.Article;
using PermissionSet = Domain.PermissionLevel;

namespace SYVARO.Articles.Commands
{
    public class CreateSubCommand : MidafenCommand
    {
        public CreateSubCommand(Mediator scope): base(scope) { }

        public override string Title => Language.GetLang("LANG_SUB_ARTICLE_CREATED");

        public override bool CanExecute(object parameter)
        {
            if (this.Scope.For<Article>().Selection.Get().Count() != 1)
            {
                return false;
            }

            var source = this.Scope.For<Article>().Selection.Get().First();

            if (source.IsNew)
            {
                return false;
            }

            return source.UserPermission <= PermissionSet.ReadWrite;
        }

        public override void Execute(object parameter)
        {
            // The parent is captured when Execute starts, so changing the selection while the
            // picker is open does not change the parent.
            var parent = this.Scope.For<Article>().Selection.Get().First();

            SYVARO.Dialogs.ArticleSingle(this.Scope.Views.DialogOwner, a => this.CreateSub(parent, a), true, null);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>()
                       {
                            new StaticRules.HasAtLeastWriteEquipmentPermission(ProjectBase.CurrentInstance.CurrentUser),
                       };
        }

        private void CreateSub(Article parent, Article sub)
        {
            // Every new link starts with Quantity 1 and with CalculateQuantity set.
            SubArticle editSub = new SubArticle()
            {
                Parent = parent,
                Sub = sub,
                Quantity = 1,
                CalculateQuantity = true
            };

            // Focus moves to the subs list before the add, whether or not the save succeeds.
            this.Scope.Focus.Set<ArticleSubsListViewModel>();

            var result = this.Scope.For<SubArticle>().Add.Execute(
                new[] { editSub }, 
                a =>
                    {
                        DbItemPersister<SubArticle> persister = new DbItemPersister<SubArticle>();
                        return persister.Save(a);
                    });

            // Selection is set only when the Add pipeline reports success.
            if (result)
            {
                this.Scope.For<SubArticle>().Selection.Set(editSub);
            }
        }
    }
}
