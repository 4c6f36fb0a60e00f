/*
 * Navigation pane for ArticleLevel items, built on a LazyArticleLevelNavigationPaneView and titled
 * with the localized LANG_ARTICLE_LEVEL text.
 */
using Desktop.Common.Navigation;
using Domain;
using Frontend.Infrastructure.Notification;

namespace Desktop.Articles.ViewModels
{
    public class ArticleLevelLazyNavigationPaneViewModel : DbParametricLazyNavigationPane<ArticleLevel>
    {
        public ArticleLevelLazyNavigationPaneViewModel(Mediator scope)
            : base(scope, new LazyArticleLevelNavigationPaneView())
        {
            // Sets ProjectEntity as the root node type.
            RootNodeType = typeof (ProjectEntity);
        }

        public override string Title
        {
            get
            {
                return Languages.Language.GetLang("LANG_ARTICLE_LEVEL");
            }
        }
    }
}
