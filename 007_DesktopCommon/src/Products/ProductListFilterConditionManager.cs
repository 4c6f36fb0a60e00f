/*
 * Turns article list filter changes into product filters. The constructor subscribes to the
 * article manager's event. Each article filter it receives is wrapped in a filter that selects
 * products whose Article matches it, and the result is fired on ProductFilterChanged.
 */
using Infrastructure.Notification;
using System.Linq.Expressions;
using Desktop.Common.FilterConditions;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;

namespace Desktop.Common.Products
{
    public class ProductListFilterConditionManager : IProductListFilterConditionManager
    {
        private readonly IArticleListFilterConditionManager articleListFilterConditionManager;

        public ProductListFilterConditionManager(IArticleListFilterConditionManager articleListFilterConditionManager)
        {
            this.articleListFilterConditionManager = articleListFilterConditionManager;
            this.articleListFilterConditionManager.ArticleFilterChanged += this.OnArticleConditionChanged;
            this.ProductFilterChanged = new WeakEvent<DbFilter>();
        }

        public WeakEvent<DbFilter> ProductFilterChanged { get; set; }

        private void OnArticleConditionChanged(DbFilter articleFilter)
        {
            // Example: an article filter selecting articles A1 and A2 becomes a filter for every
            // product whose Article is A1 or A2.
            DbFilter productFilter = DbFilter.For<Product>(w => w.Where(o => o.Article).In(articleFilter));
            this.ProductFilterChanged.Fire(productFilter);
        }
    }
}
