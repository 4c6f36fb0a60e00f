/*
 * Represents, as a single row at depth 1, a list of external rooms that have no matching room
 * level, labelled with a fixed localized text.
 */
using System.Collections.Generic;
using Infrastructure;
using Integration.Concepts.ExternalDataSources.Rooms;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Desktop.Rooms.Area.RoomLevels
{
    public class NonMatchingExternalRoomsRowViewModel : RoomLevelRowViewModelBase
    {
        public NonMatchingExternalRoomsRowViewModel(IList<IExternalRoom> externalRooms)
        {
            ExternalRooms = externalRooms;
            Depth = 1;
        }

        public IList<IExternalRoom> ExternalRooms { get; }

        public string NumberAndName
        {
            get
            {
                return Language.GetLang("LANG_BIM_AREA_NO_FUNCTION");
            }
        }

        /// <summary>
        /// Colour attributes get a fixed colour string and every other attribute gets an empty
        /// string, so the row carries no per-attribute values.
        /// </summary>
        public override object GetValue(AttributeDefinition definition)
        {
            if (definition.AttributeType.DataType == AttributeDataType.Color)
            {
                return "#ffff0000";
            }

            return string.Empty;
        }
    }
}
