/*
 * Builds the change log for a product's dynamic GUI data. Version rows of ProductData are filtered
 * by product id. An analyzer backed by the window cache turns them into log entries, grouping each
 * row by its product id.
 */
using Domain.DynGui;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using System;
using System.Collections.Generic;

namespace Domain.Services.Log.Products
{
    public class ProductDynGuiLogManager : ILogPartDescriptor
    {
        /// <summary>
        /// A factory rather than a cache instance; it is invoked on each GetById call, so every
        /// lookup uses the cache it currently returns.
        /// </summary>
        private readonly Func<WindowCache> dynCache;
        public ProductDynGuiLogManager(Func<WindowCache> dynCache)
        {
            this.dynCache = dynCache;
        }
        public IEnumerable<ILogEntry> GetById(int id, ISqlExecuter executer)
        {
            DbItemMapper<ProductData> mapper = DbItemMapperManager.GetInstance<ProductData>();
            var productIdDef = mapper.GetProperty<int>(d => d.ProductId);
            // The stored product id is cast straight to int, so a row whose value is null or of
            // another type throws here.
            DynGuiVersionRowAnalyzer analyzer = new DynGuiVersionRowAnalyzer(dynCache(), dynData => (int)dynData.GetValue(productIdDef));
            var productFilter = new DbFilter(new DbFilterAttribute(productIdDef, id));
            DbItemMapperVersionBuilder<ProductData> builder = new DbItemMapperVersionBuilder<ProductData>(mapper, executer);
            return builder.GetLogEntries(analyzer, productFilter);
        }
    }
}
