/*
 * List row for an `Article` that may be linked to an external article. The row shows a link icon
 * only when such a link exists.
 */
using Desktop.Common.Lists;
using Domain;
using Integration.Concepts.ExternalDataSources.Articles;

namespace Desktop.Articles.ViewModels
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
                if (ExternalItem != null)
                {
                    // A resource key is returned rather than an image, so the view resolves the
                    // icon.
                    return "ModelAndGaltenixItemIcon";
                }
                // An empty string means no icon is shown for unlinked rows.
                return string.Empty;
            }
        }
    }
}
