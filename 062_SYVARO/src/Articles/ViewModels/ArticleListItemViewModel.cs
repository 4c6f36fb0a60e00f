/*
 * Gives external article list rows a link-status icon path: the link icon when the row is linked,
 * the broken-link icon when it is not linked and either has no local Article or that Article is
 * marked ToBeModeled, and otherwise an empty string, meaning no icon.
 */
using Domain;
using Integration.Concepts.ExternalDataSources.Articles;
using SYVARO.ExternalSystems.ViewModels;

namespace SYVARO.Articles.ViewModels
{
    public class ArticleListItemViewModel : ExternalListItemViewModel<Article, IExternalArticle>
    {
        public ArticleListItemViewModel()
        {            
        }

        public ArticleListItemViewModel(IExternalArticle externalItem) : base(externalItem)
        {
        }

        public override string LinkStatusIcon
        {
            get
            {
                if (IsLinked)
                {
                    return "/Frontend.Resources.WPF;component/Resources/Link_30.png";
                }
                if (base.Item == null || base.Item.ToBeModeled)
                {
                    return "/Frontend.Resources.WPF;component/Resources/Link-broken_30.png";
                }
                return string.Empty;
            }
        }
    }
}
