/*
 * Declares how Product maps to the product table. This covers the serial id, the labelled value
 * columns, the price and currency, and a read-only permission level. It also sets up relations to
 * article, firms and responsibility, a computed base-currency price, and a custom handler that
 * loads dynamic GUI attributes.
 */
using Domain.DynGui;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using AttributeDataType = Infrastructure.AttributeDataType;
using DataType = Infrastructure.AttributeType;

namespace Domain
{
    public class ProductMapper : DbItemMapper<Product>
    {
        public ProductMapper()
            : base("product")
        {
            SerialId("id").BindTo(x => x.Id).WithLabelConstant("LANG_PRODUCT_ID");
            Value("no").BindTo(x => x.Number).WithLabelConstant("LANG_NUMBER");
            Value("name").BindTo(x => x.Name).WithLabelConstant("LANG_NAME");
            Value("model").BindTo(x => x.ModelNumber).WithLabelConstant("LANG_MODEL");
            Value("fabricate").BindTo(x => x.Make).WithLabelConstant("LANG_MANUFACTURE");
            Value("comment").BindTo(x => x.Comment).WithLabelConstant("LANG_COMMENT");
            // article_id is bound twice: here as the plain ArticleId, and below as the Article
            // relation.
            Value("article_id").BindTo(x => x.ArticleId);
            // 14 digits with 2 after the point allow values up to 999999999999.99.
            Value("price")
                .BindTo(x => x.Price)
                .WithAttributeType(AttributeDataType.Currency)
                .WithLabelConstant("LANG_UNIT_PRICE")
                .SetNumberOfDigits(14)
                .SetDecimalPrecision(2);
            Value("tender_id").BindTo(x => x.TenderId);
            Value("currency").BindTo(x => x.Currency).WithLabelConstant("LANG_CURRENCY");
            // Read-only and returning, so ProductUserPermission is only ever read from the
            // database.
            Value("product_permission").BindTo(o => o.ProductUserPermission)
                .AsReadOnly()
                .AsReturning();
            Value("alternative_no").BindTo(x => x.AlternativeNumber).WithLabelConstant("LANG_ALTERNATIVE_TO_NO");
            BelongsTo<Article>("article_id")
                .BindTo(x => x.Article);
            BelongsTo<Firm>("supplier_id")
                .BindTo(x => x.Supplier);
            BelongsTo<Firm>("manufacturer_id")
                .BindTo(x => x.Manufacturer);
            // The responsibility key is a string, so the foreign key type is set to String
            // explicitly.
            BelongsTo<Responsibility>("responsibility")
                .ForeignKeyType(new DataType(AttributeDataType.String))
                .BindTo(x => x.Responsibility);

            // The lambda gets the product table alias: "p" yields "value_to_base_currency(p.price,
            // p.currency)". The result uses the same currency type and 14/2 precision as price.
            SelectAttribute("currency_calculated_price", a => $"value_to_base_currency({a}.price, {a}.currency)")
                .BindTo(x => x.CurrencyCalculatedPrice)
                .WithAttributeType(AttributeDataType.Currency)
                .SetNumberOfDigits(14)
                .SetDecimalPrecision(2)
                .SetVolatile();

            // Registers ProductDynamicGuiAttributesItemLoader to handle the product's dynamic GUI
            // attributes.
            AddCustomAttributeHandler<ProductDynamicGuiAttributesItemLoader>();
        }
    }
}
