/*
 * Supplies an ArticleIsEditable predicate that loads the article named by a command's ArticleId
 * and checks whether the current user may edit it.
 */
using Domain;
using Infrastructure.Framework.Commands;
using Torvoza.Galtenix.ORM;

namespace Integration.Components.Security
{
    using Article = Domain.Article;

    public class ArticleIsEditableImp : IProvideAnImplementation<ArticleIsEditable>
    {
        public ArticleIsEditable GetImplementation()
        {
            return new ArticleIsEditable((ICommand cmd) =>
                {
                    // With dynamic binding, a command without an ArticleId property fails at
                    // runtime rather than at compile time.
                    dynamic wrappedCmd = cmd;
                    var item = DbItemMapperBuilder.Create<Article>().GetItem((int) wrappedCmd.ArticleId);
                    // An article that is not found counts as editable.
                    return item == null || !item.IsReadOnly(Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser);
                });
        }
    }
}
