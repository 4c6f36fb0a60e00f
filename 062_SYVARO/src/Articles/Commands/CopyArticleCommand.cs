/*
 * Duplicates each selected article through a database function and loads every copy whose returned
 * id is positive. Each loaded copy is announced on the article add-after event, and the selection
 * is then replaced with the copies. CanExecute accepts only saved articles whose permission value
 * is at most ReadLimited. The minimum permission check requires the current user to have at least
 * write equipment permission.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Notification;
using Domain;
using Infrastructure.Data;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;
using Article = Domain.Article;

namespace SYVARO.Articles.Commands
{
    public class CopyArticleCommand : MidafenCommand
    {
        public CopyArticleCommand(Mediator scope) : base(scope)
        {
        }

        public override string Title
        {
            get
            {
                return Language.GetLang("LANG_COPY_ARTICLE");
            }
        }

        public override bool CanExecute(object parameter)
        {
            var selection = this.Scope.For<Article>().Selection.Get();
            if (selection.Any())
            {
                // Every selected article must pass, so a single unsaved article in the selection
                // disables the command.
                return selection.All(x => !x.IsNew && x.UserPermission <= Domain.UserPermission.ReadLimited);
            }
            return false;
        }

        public override void Execute(object parameter)
        {
            IList<Article> newItems = new List<Article>();
            foreach (Article article in this.Scope.For<Article>().Selection.Get().ToList())
            {
                // The database function receives the original id and returns the new article's id;
                // DBUtil.ToInt converts the scalar, and any value not above zero skips that
                // article.
                int articleId = DBUtil.ToInt(CSQLQuery.ExecuteScalar("SELECT copy_article(?);", new object[] { article.Id }));

                if (articleId > 0)
                {
                    Article articleFetchedFromBackend = DbItemMapperBuilder.Create<Article>().GetItem(articleId);
                    // A copy the mapper cannot load is neither announced nor selected.
                    if (articleFetchedFromBackend != null)
                    {
                        // Alert new article
                        this.Scope.For<Article>().Add.After.Fire(new List<Article> { articleFetchedFromBackend });

                        // Select new item
                        newItems.Add(articleFetchedFromBackend);
                    }
                }
            }
            // Runs once after the loop, so the selection becomes all loaded copies together; if
            // none loaded, it is set to an empty list.
            this.Scope.For<Article>().Selection.Set(newItems);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>()
            {
                new HasAtLeastWriteEquipmentPermission(ProjectBase.CurrentInstance.CurrentUser)
            };
        }
    }
}
