/*
 * Creates room files and loads the files shown for a room. Create rejects a null or empty room
 * list, has the base class build the file and attaches the rooms. GetFilesFor loads the room's own
 * files by room Id. For rooms whose RDS status is NotProcessed or Processed, it appends the room
 * template's files, marked read-only. Both file types use property mappers resolved once in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Services.Rooms;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services.Files
{
    /// <summary>
    ///     Provides methods to create and load files assigned to rooms
    /// </summary>
    internal sealed class RoomFileService : AbstractFileServiceBase, IRoomFileService
    {
        private readonly IDbItemBuilderFactory factory;
        private readonly IItemPropertyMapper roomFilePropertyMapper;
        private readonly IItemPropertyMapper roomTemplateFilePropertyMapper;

        public RoomFileService(
            IItemPropertyMapperFactory propertyMapperFactory, IDbItemBuilderFactory factory)
        {
            // The non-generic Get with typeof is used here, while the template mapper uses the
            // generic overload.
            roomFilePropertyMapper = propertyMapperFactory.Get(typeof(RoomFile));
            roomTemplateFilePropertyMapper = propertyMapperFactory.Get<RoomTemplateFile>();
            this.factory = factory;
        }

        #region Public methods

        public RoomFile Create(string name, string path, IEnumerable<Room> entities)
        {
            // Null and empty both end in ArgumentException here, before any file is built.
            if(entities.IsNullOrEmpty())
                throw new ArgumentException("The list didn't contain any items", "entities");
            var result = Create<RoomFile>(name, path);
            result.Rooms.AddRangeUnique(entities);
            return result;
        }

        public IEnumerable<File> GetFilesFor(Room room, IEnumerable<AttributeDefinition> attributesDefinitionsToLoad)
        {
            room.ThrowIfNull("room");
            var attDef = attributesDefinitionsToLoad.Select(def => roomFilePropertyMapper.GetPropertyRecursiveById(def.StringId)).ToList();
            // The room's own files are copied into a new list so template files can be appended.
            var result = new List<File>(factory.Get<RoomFile>().GetItems(attDef, RoomFileFilters.FilterByRoomId(room.Id)));
            // Template files are added only for these two statuses; rooms with any other RdsType
            // get only their own files.
            if (room.RdsType.IsIn(new[] { RDSStatus.NotProcessed, RDSStatus.Processed }))
            {
                var itemMapper = factory.Get<RoomTemplateFile>();
                // Definitions are remapped against the RoomTemplateFile mapper, since their ids
                // resolve per file type.
                var attDefRoomTemplate = attributesDefinitionsToLoad.Select(def => roomTemplateFilePropertyMapper.GetPropertyRecursiveById(def.StringId)).ToList();
                var roomTemplateFiles = itemMapper.GetItems(attDefRoomTemplate, RoomTemplateFileFilters.FilterByRoomTemplateId(room));
                foreach (var file in roomTemplateFiles)
                {
                    // Template files are marked read-only before being added; the room's own files
                    // are not.
                    file.MarkReadOnly();
                }
                result.AddRange(roomTemplateFiles);
            }
            // Room files come first, then any template files.
            return result;
        }
        #endregion
    }
}
