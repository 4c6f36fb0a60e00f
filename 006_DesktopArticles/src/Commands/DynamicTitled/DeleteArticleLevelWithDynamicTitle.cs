/*
 * Supplies the caption of the delete-level command: the localized delete word, followed by the
 * group name that the locator finds for the first selected level when there is one. Deletion
 * itself is inherited from DeleteArticleLevelCommand.
 */
namespace Desktop.Articles.Commands.DynamicTitled
{
    using System.Linq;


    using Domain;
    using Domain.Services;

    using Frontend.Infrastructure.Notification;

    using Infrastructure.Data;
    using Infrastructure.Extensions;
    using Infrastructure.ORM;

    internal class DeleteArticleLevelWithDynamicTitle : DeleteArticleLevelCommand
    {
        private readonly ArticleGroupNameLocator locator;

        public DeleteArticleLevelWithDynamicTitle(Mediator scope, IUserPermission userPermission, ArticleGroupNameLocator locator, IDbItemMapper<ArticleLevel> dbItemMapper, ISqlExecuter sqlExecuter)
            : base(scope, userPermission, dbItemMapper, sqlExecuter)
        {
            this.locator = locator;
        }

        public override string Title
        {
            get
            {
                var article = this.Scope.For<ArticleLevel>().Selection.Get().FirstOrDefault();
                var articleGroupName = this.locator.FindArticleGroupNameForLevel(article);

                // Without a group name the caption is the bare delete word; otherwise, for
                // example, a delete word "Delete" and a group "Colour" give "Delete Colour".
                if (articleGroupName == null)
                {
                    return Languages.Language.GetLang("LANG_DELETE");
                }

                return "{0} {1}".FormatWith(Languages.Language.GetLang("LANG_DELETE"), articleGroupName.Name);
            }
        }
    }
}
