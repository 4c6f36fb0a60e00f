/*
 * Presents a single RoomGroup as a list row at Depth 1 and supplies its cell values by attribute
 * definition.
 */
using Domain;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Desktop.Rooms.Area.RoomGroups
{
    public class RoomGroupRowViewModel : RoomGroupRowViewModelBase
    {
        public RoomGroupRowViewModel(RoomGroup roomGroup)
        {
            this.Item = roomGroup;           
            this.Depth = 1;
        }
        public string Name { get { return this.Item.Name; } }
        public override object GetValue(AttributeDefinition definition)
        {
            try
            {
                // A missing definition shows placeholder text instead of a value.
                if (definition == null)
                {
                    return "<?>";
                }
                if (definition.AttributeType.DataType == AttributeDataType.Color)
                {
                    var colorValue = System.Convert.ToString(base.GetValue(definition));
                    // A color cell whose stored value is blank or absent falls back to a fixed
                    // color string, so it never receives an empty value.
                    return colorValue.Trim().IsNullOrEmpty() ? "#ff000000" : colorValue;
                }
                return ((DbParametricItem)Item).GetValue(definition);
            }
            catch (System.Exception)
            {
                return null;
            }
        }
    }
}
