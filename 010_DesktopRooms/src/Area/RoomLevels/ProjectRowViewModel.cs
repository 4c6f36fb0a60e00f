/*
 * Provides the top row of the room level tree for a project entity, at depth 0. Attribute values
 * are read from the project by translating a room level property id into a project property id
 * through RoomLevelToProjectPropertyConverter. Attributes without a project counterpart get a
 * placeholder chosen by type.
 */
using Domain;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM;

using System;

namespace Desktop.Rooms.Area.RoomLevels
{
    public class ProjectRowViewModel : RoomLevelRowViewModelBase
    {
        private readonly ProjectEntity project;
        private readonly IItemPropertyMapper mapper;
        private readonly RoomLevelToProjectPropertyConverter propertyConverter;

        public ProjectRowViewModel(ProjectEntity project, IItemPropertyMapper mapper, RoomLevelToProjectPropertyConverter propertyConverter)
        {
            this.project = project;
            this.mapper = mapper;
            this.propertyConverter = propertyConverter;
            Depth = 0;
            // "0" is a prefix of every "0|..." string the factory builds for room levels, so in a
            // string sort this row comes before them.
            SortString = "0";
        }

        public ProjectEntity Project => project;

        public string NumberAndName
        {
            get
            {
                return project.Id + " - " + project.Name;
            }
        }

        public override object GetValue(AttributeDefinition definition)
        {
            if (definition == null)
            {
                return "<?>";
            }

            var path = definition.StringId;
            // A null result means the attribute has no project counterpart, and the value falls
            // through to the placeholders below.
            var projectPropPath = this.propertyConverter.GetProjectPropertyId(path);

            if (projectPropPath != null)
            {
                var roomProjectProp = this.mapper.GetPropertyRecursiveById(projectPropPath);
                // A mapped id that the mapper cannot resolve yields 0 instead of a project value.
                return roomProjectProp == null ? 0 : project.GetValue(roomProjectProp);
            }

            if (definition is DbSelectAttributeDefinition dbSelectAttributeDefinition)
            {
                // Each listed storage type gets an empty value of its own kind; unlisted storage
                // types return null.
                switch (dbSelectAttributeDefinition.AttributeType.StorageType)
                {
                    case AttributeStorageType.String: return string.Empty;
                    case AttributeStorageType.Bit: return 0;
                    case AttributeStorageType.Number: return 0;
                    case AttributeStorageType.Boolean: return false;
                    default: return null;
                }
            }

            if (definition.AttributeType.DataType == AttributeDataType.Color)
            {
                return "#ffffffff";
            }

            return string.Empty;
        }
    }
}
