/*
 * A create-level command whose title names the article group that a new child level would belong
 * to. The title is worked out again on every read from the first selected level via the locator,
 * so it follows the selection.
 */
using Domain;
using Domain.Services;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ViewModel;
using System.Linq;
using Desktop.Common.Notification;
using Infrastructure.Extensions;
using ArticleLevel = Domain.ArticleLevel;
namespace SYVARO.Articles.Commands.DynamicTitled
{
    public class CreateArticleLevelCommandWithDynamicTitle : CreateArticleLevelCommand
    {
        #region Members

        private readonly ArticleGroupNameLocator locator;

        #endregion
         
        #region Constructor

        public CreateArticleLevelCommandWithDynamicTitle(Mediator scope, ArticleGroupNameLocator locator)
            : base(scope)
        {
            this.locator = locator;
        }
        #endregion
         
        #region Properties

        public override string Title
        {
            get
            {
                var level = Scope.For<ArticleLevel>().Selection.Get().FirstOrDefault();
                var articleGroupName = locator.FindArticleGroupNameForChildLevel(level);
                if (articleGroupName != null)
                {
                    // For example, if LANG_NEW resolves to New and the group is named Room, the
                    // title is New Room.
                    return "{0} {1}".FormatWith(Language.GetLang("LANG_NEW"), articleGroupName.Name);
                }
                // Without a group name, only the localized LANG_NEW text is shown.
                return "{0}".FormatWith(Language.GetLang("LANG_NEW"));
            }
        }

        #endregion
    }
}
