/*
 * Produces log entries for a product's dynamic GUI data, kept in the offered_article_data table.
 * GetById maps that table with a small private mapper and keeps only the rows whose
 * offered_article_id equals the product id. A DynGuiVersionRowAnalyzer built from the window cache
 * turns those row versions into entries.
 */
using System;
using System.Collections.Generic;
using Domain.DynGui;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain.Services.Logs.Products
{
    internal class ProductDynGuiLogManager : ILogPartDescriptor
    {
        private readonly Func<WindowCache> dynCache;

        public ProductDynGuiLogManager(Func<WindowCache> dynCache)
        {
            this.dynCache = dynCache;
        }

        public IEnumerable<ILogEntry> GetById(int id, ISqlExecuter executer)
        {
            var uniqueDataMapper = new ProductUniqueDataMapper();
            var productIdDefinition = uniqueDataMapper.GetProperty(d=>d.ProductId);
            // dynCache is called on every GetById, so each lookup uses whatever cache the delegate
            // returns at that moment. The key selector unboxes the value as int, so any value that
            // is not a boxed int throws.
            var rowAnalyzer = new DynGuiVersionRowAnalyzer(dynCache(), dynData => (int)dynData.GetValue(productIdDefinition));
            // Filters on the same definition that the key selector reads.
            var filter = new DbFilter(new DbFilterAttribute(productIdDefinition, id));
            var versionBuilder = new DbItemMapperVersionBuilder<ProductUniqueData>(uniqueDataMapper, executer);
            return versionBuilder.GetLogEntries(rowAnalyzer, filter);
        }

        private class ProductUniqueData : DynGuiData
        {
            public int ProductId { get; private set; }
        }

        private class ProductUniqueDataMapper : DynGuiDataMapper<ProductUniqueData>
        {
            /// <summary>
            /// Maps column offered_article_id to ProductId as an integer attribute. This single
            /// binding is what both the filter and the key selector use.
            /// </summary>
            public ProductUniqueDataMapper() : base("offered_article_data")
            {
                Value("offered_article_id").BindTo(x => x.ProductId).WithAttributeType(AttributeDataType.Integer);
            }
        }
    }
}
