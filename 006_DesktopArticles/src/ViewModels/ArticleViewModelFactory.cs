/*
 * Turns articles into list-row view models, each row colored by whether the current user may edit
 * that article. Select makes the projection deferred, so the rows are created when enumerated, and
 * each enumeration makes new ones.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Domain;
using Frontend.Controls.WPF.ParametricItemList;

namespace Desktop.Articles.ViewModels
{
    public class ArticleViewModelFactory : IParametricItemViewModelFactory<Article, ArticleListItemViewModel>
    {
        private readonly IUserPermission user;

        public ArticleViewModelFactory(IUserPermission user)
        {
            this.user = user;
        }

        public IEnumerable<ArticleListItemViewModel> CreateViewModels(IEnumerable<Article> items)
        {
            return items.Select(article => new ArticleListItemViewModel
            {
                Item = article,
                TextColor = GetTextColor(article)
            });
        }

        /// <summary>
        /// Gray needs both at-least-Edit equipment rights and a read-only article. A user with only
        /// view rights sees every article in black, even read-only ones.
        /// </summary>
        private Brush GetTextColor(Article article)
        {
            if (user.EquipmentRights.HasAtLeast(PermissionLevel.Edit) && article.IsReadOnly(user))
                return Brushes.Gray;

            return Brushes.Black;
        }
    }
}
