/*
 * Maps the same rfp_values table as RDSDataMapper, but into RDSDataWithContext, and adds the raw
 * context columns. Every context column is bound read-only. Unlike RDSDataMapper, it binds no
 * computed data_source number. Instead it exposes the raw Source text and the HasStdData flag,
 * which that case expression combines.
 */
using Domain;
using Domain.DynGui;
using Infrastructure;

namespace Domain
{
    public class RDSDataWithContextMapper : DynGuiDataMapper<RDSDataWithContext>
    {
        public RDSDataWithContextMapper()
            : base("rfp_values")
        {
            BelongsTo<Room>("id")
                .BindTo<Room>(x => x.Room).ForeignKeyType(AttributeDataType.Int32);

            // Source holds the raw origin text that RDSDataMapper compares with rfp_data_zone,
            // rfp_data_std_room and rfp_data_room.
            Value("source")
                .BindTo<string>(x => x.Source)
                .WithAttributeType(AttributeDataType.Text)
                .AsReadOnly();

            Value("has_std_data")
                .BindTo<bool>(x => x.HasStdData)
                .WithAttributeType(AttributeDataType.Logical)
                .AsReadOnly();

            // The four std_* columns each carry the template value for one data type: text,
            // numeric, logical and html. The nullable numeric and logical types let a missing
            // template value stay null.
            Value("std_text_data")
                .BindTo<string>(x => x.StdTextValue)
                .WithAttributeType(AttributeDataType.Text)
                .AsReadOnly();

            Value("std_numeric_data")
                .BindTo<decimal?>(x => x.StdNumericValue)
                .WithAttributeType(AttributeDataType.Numeric)
                .AsReadOnly();

            Value("std_logical_data")
                .BindTo<bool?>(x => x.StdLogicValue)
                .WithAttributeType(AttributeDataType.Logical)
                .AsReadOnly();

            Value("std_html_data")
                .BindTo<string>(x => x.StdHtmlValue)
                .WithAttributeType(AttributeDataType.Text)
                .AsReadOnly();

            Value("zone")
                .BindTo<string>(x => x.Zone)
                .WithAttributeType(AttributeDataType.Text)
                .AsReadOnly();

            Value("zone_type")
                .BindTo<string>(x => x.ZoneType)
                .WithAttributeType(AttributeDataType.Text)
                .AsReadOnly();
        }
    }
}
