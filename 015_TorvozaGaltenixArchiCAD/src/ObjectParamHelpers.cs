/*
 * Plain value types that carry linked object, room, parameter and property data. Their
 * constructors turn null strings into empty strings or reset the flags, and their Clone methods
 * copy every field.
 */
namespace Torvoza.Galtenix.ArchiCAD
{
    public struct LinkedObjectInfo
    {
        public int Id;
        public string Name;
        public string Number;

        /// <summary>
        /// Null name or number becomes string.Empty, so readers of Name and Number never get null
        /// from this constructor.
        /// </summary>
        public LinkedObjectInfo(int id, string name, string number)
        {
            Id = id;
            Name = name ?? string.Empty;
            Number = number ?? string.Empty;
        }
    }

    public struct LinkedRoomInfo
    {
        public int Id;
        public string Name;
        public string Number;
        public string GeoNumber;

        /// <summary>
        /// Same null-to-empty rule as LinkedObjectInfo, applied to GeoNumber as well.
        /// </summary>
        public LinkedRoomInfo(int id, string name, string number, string geoNumber)
        {
            Id = id;
            Name = name ?? string.Empty;
            Number = number ?? string.Empty;
            GeoNumber = geoNumber ?? string.Empty;
        }
    }

    public struct ParameterValue
    {
        public string ParamName;
        public string Value;
        public bool IsDefined;
        public bool IsEditable;

        /// <summary>
        /// Both flags start false here, so a value built this way reads as neither defined nor
        /// editable until a caller sets them.
        /// </summary>
        public ParameterValue(string paramName, string value)
        {
            ParamName = paramName;
            Value = value;

            IsDefined = false;
            IsEditable = false;
        }

        /// <summary>
        /// Copies every field. Because the fields are a struct's strings and bools, the copy shares
        /// no mutable state with the source.
        /// </summary>
        public ParameterValue(ParameterValue clone)
        {
            ParamName = clone.ParamName;
            Value = clone.Value;
            IsDefined = clone.IsDefined;
            IsEditable = clone.IsEditable;
        }

        /// <summary>
        /// Produces the same field-for-field copy as the copy constructor.
        /// </summary>
        public ParameterValue Clone()
        {
            return new ParameterValue
            {
                ParamName = ParamName,
                Value = Value,
                IsDefined = IsDefined,
                IsEditable = IsEditable,
            };
        }
    }

    public struct ACPropertyValue
    {
        public string ParamName;
        public string GroupName;
        public string Value;
        public bool IsDefined;
        public bool IsEditable;

        /// <summary>
        /// Like ParameterValue but with GroupName. IsDefined and IsEditable also start false here.
        /// </summary>
        public ACPropertyValue(string paramName, string groupName, string value)
        {
            ParamName = paramName;
            GroupName = groupName;
            Value = value;

            IsDefined = false;
            IsEditable = false;
        }

        public ACPropertyValue(ACPropertyValue clone)
        {
            ParamName = clone.ParamName;
            GroupName = clone.GroupName;
            Value = clone.Value;
            IsDefined = clone.IsDefined;
            IsEditable = clone.IsEditable;
        }

        /// <summary>
        /// Copies all five fields, GroupName included.
        /// </summary>
        public ACPropertyValue Clone()
        {
            return new ACPropertyValue
            {
                ParamName = ParamName,
                GroupName = GroupName,
                Value = Value,
                IsDefined = IsDefined,
                IsEditable = IsEditable,
            };
        }
    }
}
