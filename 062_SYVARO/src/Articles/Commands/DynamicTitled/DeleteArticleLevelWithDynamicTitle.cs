/*
 * A delete-level command whose title adds the article group name of the first selected level,
 * which the locator looks up each time the title is read. If no group name is found, the plain
 * localized delete text is used. Otherwise the two are joined with a space, as in Delete Room.
 */
using Domain;
using Domain.Services;
using Torvoza.Galtenix.Language;
using Desktop.Common.Notification;
using System.Linq;
using Infrastructure.Extensions;

namespace SYVARO.Articles.Commands.DynamicTitled
{
    public class DeleteArticleLevelWithDynamicTitle : DeleteArticleLevelCommand
    {
        #region Members

        private readonly ArticleGroupNameLocator locator;

        #endregion

        #region Constructor

        public DeleteArticleLevelWithDynamicTitle(Mediator scope, IUserPermission userPermission, ArticleGroupNameLocator locator)
            : base(scope, userPermission)
        {
            this.locator = locator;
        }
        #endregion
                             
        #region Properties

        public override string Title
        {
            get
            {
                var articleLevel = Scope.For<ArticleLevel>().Selection.Get().FirstOrDefault();
                var articleGroupName = locator.FindArticleGroupNameForLevel(articleLevel);
                return articleGroupName == null ? Language.GetLang("LANG_DELETE") : "{0} {1}".FormatWith(Language.GetLang("LANG_DELETE"), articleGroupName.Name);
            }
        }

        #endregion
    }
}
