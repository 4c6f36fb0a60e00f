/*
 * Maps CompositeAttribute records to the composite_attribute table, binding each property to its
 * column, with id as a serial key.
 */
namespace Domain.CompositeAttributes
{
    using Infrastructure;
    using Infrastructure.ORM;

    public class CompositeAttributeMapper : DbItemMapper<CompositeAttribute>
    {
        public CompositeAttributeMapper()
            : base("composite_attribute")
        {
            this.SerialId("id").BindTo(x => x.Id);
            this.Value("target_type").BindTo(x => x.TargetType);
            // Columns is stored with text storage and a text-array data type, so the whole string
            // array is kept in one column.
            this.Value("columns").BindTo(x => x.Columns).WithAttributeType(new AttributeType(AttributeStorageType.Text, AttributeDataType.TextArray));
            this.Value("picture").BindTo(x => x.Picture);
            this.Value("name").BindTo(x => x.Name);
            this.Value("displaygroup").BindTo(x => x.GroupName);
            this.Value("tooltip").BindTo(x => x.Tooltip);
            this.Value("position").BindTo(x => x.Position);
            this.Value("show_in_pane").BindTo(x => x.ShowInPane);
        }
    }
}
