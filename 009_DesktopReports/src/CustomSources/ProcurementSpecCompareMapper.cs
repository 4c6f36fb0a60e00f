/*
 * Maps ProcurementSpecCompare items onto the procurement_item_compare_view view. It maps an
 * integer offered_article_id value and four read-only string columns, each with a label constant.
 * It then maps three BelongsTo relations that fill the item's Article, Supplier and Product
 * properties from their id columns.
 */
using System;
using Infrastructure.ORM.Attribute;
using AttributeDataType = Infrastructure.AttributeDataType;
using AttributeStorageType = Infrastructure.AttributeStorageType;
using DbItemMapper = Infrastructure.ORM.DbItemMapper<Desktop.Reports.CustomSources.ProcurementSpecCompare>;
using AttributeType = Infrastructure.AttributeType;

namespace Desktop.Reports.CustomSources
{
    class ProcurementSpecCompareMapper : DbItemMapper
    {
        public ProcurementSpecCompareMapper() : base("procurement_item_compare_view")
        {
            // offered_article_id is declared with explicit value storage and integer data type,
            // unlike the string columns below, which pass only a data type.
            Value("offered_article_id").WithAttributeType(new AttributeType(AttributeStorageType.Value, AttributeDataType.Integer));
            Value("field_name").WithLabelConstant("LANG_FIELD").AsReadOnly().WithAttributeType(AttributeDataType.String);
            Value("agreement_data").WithLabelConstant("LANG_AGREEMENT").AsReadOnly().WithAttributeType(AttributeDataType.String);
            Value("tender_data").WithLabelConstant("LANG_TENDER").AsReadOnly().WithAttributeType(AttributeDataType.String);
            Value("article_data").WithLabelConstant("LANG_ARTICLE").AsReadOnly().WithAttributeType(AttributeDataType.String);

            BelongsTo<Domain.Article>("article_id").BindTo(x => x.Article);
            BelongsTo<Domain.Firm>("supplier_id").BindTo(x => x.Supplier);
            // offered_article_id serves twice: once as the plain integer value mapped above and
            // once as the key that resolves the Product relation.
            BelongsTo<Domain.Product>("offered_article_id").BindTo(x => x.Product);

        }
    }
}
