/*
 * Handles two product operations beyond plain loading. It copies a product to another article
 * through a database function, and it lists the products of the single article shared by a
 * selection of occurrences. Products are loaded through the lazily created product builder, and
 * property definitions come from the lazy property mapper, so neither is built until first used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Internal;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Read;

namespace Domain.Services.Products
{
    public class ProductService : IProductService
    {
        private readonly ISqlExecuter sqlExecuter;
        private readonly IDbItemMapperFactory mapperFactory;
        private readonly Lazy<IDbItemBuilder<Product>> productBuilder;
        private readonly Lazy<IItemPropertyMapper<Product>> itemPropertyMapper;

        public ProductService(
            ISqlExecuter sqlExecuter, 
            IDbItemMapperFactory mapperFactory, 
            Lazy<IDbItemBuilder<Product>> productBuilder,
            Lazy<IItemPropertyMapper<Product>> itemPropertyMapper
            )
        {
            this.sqlExecuter = sqlExecuter;
            this.mapperFactory = mapperFactory;
            this.productBuilder = productBuilder;
            this.itemPropertyMapper = itemPropertyMapper;
        }

        public Product CopyProductToArticle(int productId, int articleIdToCopyTo)
        {
            // copy_product_to_article returns the new product id in a column of the same name; a
            // failed query or an empty result gives null instead of a product.
            var result = sqlExecuter.ExecuteQuery(@"SELECT * FROM copy_product_to_article(:product_id, :new_article_id);", new ParamDictionary { { "product_id", productId }, { "new_article_id", articleIdToCopyTo } });

            if (!result.Success || result.EOF)
            {
                return null;
            }

            var newProductId = result.FieldGetIntByName("copy_product_to_article");

            // Reloads the copy through the builder so the caller gets a fully mapped product.
            return this.productBuilder.Value.GetItem(newProductId);
        }

        public IEnumerable<Product> GetProductAlternativesFor(IEnumerable<Occurrence> selectedOccurrences)
        {
            // Materializes the input once, so the checks below do not enumerate it repeatedly.
            var occurrenceLIST = selectedOccurrences as Occurrence[] ?? selectedOccurrences.ToArray();
            if (occurrenceLIST.Empty())
            {
                return Enumerable.Empty<Product>();
            }

            // An occurrence without an article, or occurrences spread over more than one article,
            // give an empty result; for example, ArticleId values 5, 5 and 7 leave two distinct
            // ids and no products.
            if (occurrenceLIST.Any(o => o.Article == null))
            {
                return Enumerable.Empty<Product>();
            }
            
            var distinctArticleIds = occurrenceLIST.Select(o => o.ArticleId)
                    .Distinct()
                    .ToList();

            if (distinctArticleIds.Count > 1)
            {
                return Enumerable.Empty<Product>();
            }

            // Supplier and manufacturer are loaded on top of the default attributes for each
            // returned product.
            var attributeSuplierDefinition = itemPropertyMapper.Value.GetProperty(x => x.Supplier);
            var attributeManufacturerDefinition = itemPropertyMapper.Value.GetProperty(x => x.Manufacturer);

            var dbFilter = DbFilter.For<Product>(f => f.Where(p => p.ArticleId).IsEqualTo(distinctArticleIds.First()));

            return productBuilder.Value.Filter(dbFilter)
                .WithAttributes(new[] { attributeSuplierDefinition, attributeManufacturerDefinition })
                .Get();
        }
    }
}
