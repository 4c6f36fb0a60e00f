/*
 * Maps ProductData to the product_data table, binding the product id and the source column.
 */
using Domain.DynGui;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using AttributeDataType = Infrastructure.AttributeDataType;

namespace Domain
{
    public class ProductDataMapper : DynGuiDataMapper<ProductData>
    {
        public ProductDataMapper() : base("product_data")
        {
            Value("product_id").BindTo(o => o.ProductId).WithAttributeType(AttributeDataType.Integer);
            // Read-only and returning, so the application never writes source; this binding is how
            // DataSource, whose setter is private, gets its value.
            Value("source").BindTo(o => o.DataSource)
                .AsReadOnly()
                .AsReturning();
        }
    }
}
