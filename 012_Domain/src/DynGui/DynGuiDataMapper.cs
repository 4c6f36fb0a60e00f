/*
 * Maps DynGuiData rows to a named relation. The flag, group, group element and field key parts are
 * bound as persistent text columns, which the loader's tuple filter compares against. The four
 * value columns are bound without an explicit attribute type.
 */
namespace Domain.DynGui
{
    using Infrastructure;
    using Infrastructure.DynGUI;
    using Infrastructure.ORM;

    public abstract class DynGuiDataMapper<T> : DbItemMapper<T> where T : DynGuiData, new()
    {
        protected DynGuiDataMapper(string relationName)
            : base(relationName)
        {
            this.Value("flag_no").WithAttributeType(
                new AttributeType(AttributeStorageType.Persistent, AttributeDataType.Text)).BindTo(x => x.FlagNo);
            this.Value("group_no").WithAttributeType(
                new AttributeType(AttributeStorageType.Persistent, AttributeDataType.Text)).BindTo(x => x.GroupNo);
            this.Value("group_element_no").WithAttributeType(
                new AttributeType(AttributeStorageType.Persistent, AttributeDataType.Text)).BindTo(x => x.GroupElementNo);
            this.Value("field_no").WithAttributeType(
                new AttributeType(AttributeStorageType.Persistent, AttributeDataType.Text)).BindTo(x => x.FieldNo);
            this.Value("text_data").BindTo(x => x.TextValue);
            this.Value("numeric_data").BindTo(x => x.NumericValue);
            this.Value("logical_data").BindTo(x => x.LogicValue);
            this.Value("html_data").BindTo(x => x.HtmlValue);
        }
    }
}
