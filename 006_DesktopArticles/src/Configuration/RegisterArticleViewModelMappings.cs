/*
 * Pairs each article view model with the domain type it shows in the shared ViewModelMapper: the
 * article list with Article, the lazy navigation pane with ArticleLevel, and the subs list with
 * SubArticle.
 */
using Desktop.Common.ModuleRegistration;
using Desktop.Common.ViewModels;
using Domain;
using Desktop.Articles.ViewModels;

namespace Desktop.Articles.Configuration
{
    public class RegisterArticleViewModelMappings : INeedToRegisterViewModelMappings
    {
        public void RegisterViewModelMappings()
        {
            ViewModelMapper.AddViewModelTypeMapping(typeof(ArticleListViewModel), typeof(Article));
            ViewModelMapper.AddViewModelTypeMapping(typeof(ArticleLevelLazyNavigationPaneViewModel), typeof(ArticleLevel));
            ViewModelMapper.AddViewModelTypeMapping(typeof(ArticleSubsListViewModel), typeof(SubArticle));
        }
    }
}
