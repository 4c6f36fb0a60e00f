/*
 * Adapts a room group type as a grid row and answers per-column attribute value requests. GetValue
 * first asks the converter whether the column maps to a room group type property and, if so,
 * resolves it through the mapper. Otherwise it returns a storage-type default for unset select
 * attributes, a fixed colour for ARGB attributes, or the type's stored value.
 */
using System;
using Domain;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Rooms.Area.RoomGroups
{
    /// <summary>
    /// Row view model which represents room group type
    /// </summary>
    public class RoomGroupTypeRowViewModel : RoomGroupRowViewModelBase
    {
        /// <summary>
        /// Group type data mapper
        /// </summary>
        private readonly IItemPropertyMapper<RoomGroupType> mapper;
        /// <summary>
        /// Room group property converter
        /// </summary>
        private readonly RoomGroupToRoomGroupTypePropertyConverter propertyConverter;

        /// <summary>
        /// Default constructor. Creates a new instance of <see cref="RoomGroupTypeRowViewModel"/>
        /// </summary>
        /// <param name="roomGroupType">Wrapped room group type</param>
        /// <param name="mapper">Group type data mapper</param>
        /// <param name="propertyConverter">Room group property converter</param>
        public RoomGroupTypeRowViewModel(
            RoomGroupType roomGroupType,
            IItemPropertyMapper<RoomGroupType> mapper,
            RoomGroupToRoomGroupTypePropertyConverter propertyConverter
            )
        {
            this.RoomGroupType = roomGroupType;
            // Type rows are always placed at depth zero.
            Depth = 0;
            this.mapper = mapper;
            this.propertyConverter = propertyConverter;
        }

        /// <summary>
        /// Wrapped room group type instance
        /// </summary>
        public RoomGroupType RoomGroupType { get; }
        /// <summary>
        /// Group type name getter
        /// </summary>
        public string Name => RoomGroupType.Name;

        #region Overrides of ItemViewModel
        /// <inheritdoc />
        public override object GetValue(AttributeDefinition definition)
        {
            try
            {
                // A missing type or column definition shows the "<?>" placeholder instead of
                // failing.
                if (RoomGroupType == null) return "<?>";
                if (definition == null) return "<?>";

                var typePropertyId = this.propertyConverter.GetRoomGroupTypePropertyId(definition.StringId);
                // A non-null id ends the lookup here. The cell shows the mapped property's value,
                // or an empty string when the mapper does not know the property or the type lacks
                // it. The later fallbacks are not tried.
                if (typePropertyId != null)
                {
                    var typeProperty = mapper.GetPropertyRecursiveById(typePropertyId);
                    return typeProperty != null && RoomGroupType.HasAttribute(typeProperty)
                        ? RoomGroupType.GetValue(typeProperty)
                        : string.Empty;
                }
                if (definition is DbSelectAttributeDefinition selectDefinition
                    && !RoomGroupType.HasAttribute(selectDefinition))
                {
                    // Integer and Float both return a boxed int 0, so a Float cell receives an int
                    // rather than a double.
                    switch (selectDefinition.AttributeType.StorageType)
                    {
                        case AttributeStorageType.String: return string.Empty;
                        case AttributeStorageType.Integer: return 0;
                        case AttributeStorageType.Float: return 0;
                        case AttributeStorageType.Boolean: return false;
                        default: return null;
                    }
                }

                // This is checked after the select case, so an unset ARGB select attribute gets
                // its storage default instead of this colour.
                if (definition.AttributeType.DataType == AttributeDataType.Argb)
                {
                    return "#ffffffff";
                }
                return RoomGroupType.GetValue(definition);
            }
            catch (Exception)
            {
                // Any exception during lookup yields null rather than propagating to the grid.
                return null;
            }
        }
        #endregion
    }
}
