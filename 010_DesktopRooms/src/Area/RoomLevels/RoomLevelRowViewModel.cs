/*
 * Shows one room level at a given depth, taking values from the base class but guaranteeing a
 * colour value.
 */
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;

using System;

namespace Desktop.Rooms.Area.RoomLevels
{
    public class RoomLevelRowViewModel : RoomLevelRowViewModelBase
    {
        public RoomLevelRowViewModel(int depth)
        {
            Depth = depth;
        }

        public string NumberAndName
        {
            get
            {
                return Item.NameAndNumber;
            }
        }

        public override object GetValue(AttributeDefinition definition)
        {
            if (definition == null)
            {
                return "<?>";
            }

            // Convert.ToString turns a null base value into an empty string, so null, empty or
            // whitespace-only colours all fall back to the fixed default colour string.
            if (definition.AttributeType.DataType == AttributeDataType.Color)
            {
                var val = Convert.ToString(base.GetValue(definition));
                return !val.Trim().IsNullOrEmpty() ? val : "#ff000000";
            }

            return base.GetValue(definition);
        }
    }
}
