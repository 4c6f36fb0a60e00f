/*
 * Loads planned rooms from the database and wraps each one in a PlannedRoomContainer that holds
 * its id, its room key and its space key. The three public entry points select rooms by external
 * id, by room key or by space key. Each cleans its input, builds a DbFilter.In filter and passes
 * it to LoadRooms, which fetches the rooms through the shared builder along with status code
 * attributes and both key attributes. Convert then reads both keys back from each loaded room.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Domain;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Read;
using Integration.Components.Concepts;
using Integration.Concepts;
using Room = Domain.Room;

namespace Integration.Components.Loading.Planned
{
    public class PlannedRoomsLoader : IPlannedRoomsLoader<PlannedRoomContainer>
    {
        private readonly IAttributeConfigurationExtended roomConfig;
        private readonly IAttributeConfigurationExtended spaceConfig;
        private readonly IDbItemBuilder<Domain.Room> builder;
        private readonly IItemPropertyMapper<Domain.Room> mapper;

        public PlannedRoomsLoader(IAttributeConfigurationExtended roomConfig, IAttributeConfigurationExtended spaceConfig,
            IDbItemBuilder<Domain.Room> builder, IItemPropertyMapper<Domain.Room> roomItemPropertyMapper)
        {
            // Both the key attribute and the key definition must be set. The properties below use
            // only the key definition, but this check fails at construction instead of on the
            // first load.
            if (roomConfig.KeyAttributeDefinition == null || roomConfig.GaltenixAttributeKeyDefinition == null)
            {
                throw new ApplicationException(
                    "The \"Room <-> Revit Room\" configuration is not valid. The key attribute is not defined.");
            }

            if (spaceConfig.KeyAttributeDefinition == null || spaceConfig.GaltenixAttributeKeyDefinition == null)
            {
                throw new ApplicationException(
                    "The \"Room <-> Revit Space\" configuration is not valid. The key attribute is not defined.");
            }

            this.roomConfig = roomConfig;
            this.spaceConfig = spaceConfig;
            this.builder = builder;
            this.mapper = roomItemPropertyMapper;
        }

        private DbAttributeDefinition ConfigKeyRoomAttributeDefinition => roomConfig.GaltenixAttributeKeyDefinition;
        private DbAttributeDefinition ConfigKeySpaceAttributeDefinition => spaceConfig.GaltenixAttributeKeyDefinition;


        public IEnumerable<PlannedRoomContainer> LoadBy(IEnumerable<PlannedRoomExtId> roomExtIds)
        {
            // Nulls, duplicates and empty ids are dropped. If every id is empty, the method
            // returns an empty result without querying the database.
            var ids = roomExtIds
                .IgnoreNulls()
                .Distinct()
                .Where(x => !x.IsEmpty())
                .ToList();

            if (ids.Any())
            {
                // Filters on the database property mapped to Room.Id and matches it against the
                // raw id values.
                var filter = DbFilter.In(mapper.GetDbProperty(x => x.Id), ids.Select(i => i.Value));

                // Convert runs lazily, when the caller enumerates the result, so the query may run
                // at that point.
                return LoadRooms(filter)
                    .Select(room => Convert(room, ConfigKeyRoomAttributeDefinition, ConfigKeySpaceAttributeDefinition));
            }

            return Enumerable.Empty<PlannedRoomContainer>();
        }

        public IEnumerable<PlannedRoomContainer> LoadLinkedToRooms(IEnumerable<RoomKey> roomKeys)
        {
            var roomKeyAttribute = ConfigKeyRoomAttributeDefinition;
            // The same attribute both selects the rooms and supplies each container's RoomKey. The
            // space key is read from the configured space attribute.
            return LoadByKeys(roomKeys, roomKeyAttribute)
                .Select(room => Convert(room, roomKeyAttribute, ConfigKeySpaceAttributeDefinition));
        }

        public IEnumerable<PlannedRoomContainer> LoadLinkedToSpaces(IEnumerable<RoomKey> roomKeys)
        {
            var spaceKeyAttribute = ConfigKeySpaceAttributeDefinition;
            // Mirrors LoadLinkedToRooms but filters on the space key attribute. The room key is
            // still read for each result.
            return LoadByKeys(roomKeys, spaceKeyAttribute)
                .Select(space => Convert(space, ConfigKeyRoomAttributeDefinition, spaceKeyAttribute));
        }
        
        private IEnumerable<Domain.Room> LoadByKeys(IEnumerable<RoomKey> roomKeys,
            DbAttributeDefinition keyAttribute)
        {
            var keys = roomKeys
                .IgnoreNulls()
                .Distinct()
                .Where(key => !key.IsEmpty)
                .ToList();

            if (keys.Any())
            {
                string validatemsg;
                // Keys whose value the attribute cannot accept are discarded, and the validation
                // message is not used. This keeps invalid values out of the filter.
                keys = keys.Where(key => keyAttribute.CanAssignData(key.Value, out validatemsg)).ToList();

                // If cleaning removes every key, no query is issued.
                if (!keys.Any())
                {
                    return Enumerable.Empty<Domain.Room>();
                }

                var filter = DbFilter.In(keyAttribute, keys.Select(key => key.Value));
                return LoadRooms(filter);
            }
            return Enumerable.Empty<Domain.Room>();
        }

        private IEnumerable<Domain.Room> LoadRooms(DbFilter filter)
        {
            // Every mapped property whose StringId starts with this prefix, for example
            // "equipment_status_code_a", is loaded together with the room.
            const string STATUS_CODE_STRING_ID_PREFIX = "equipment_status_code_";
            var statuscodeattributes = mapper.GetAllProperties().Where(x => x.StringId.StartsWith(STATUS_CODE_STRING_ID_PREFIX)).ToList();

            return builder
                .Filter(filter)
                .WithAttributes(statuscodeattributes)
                .WithAttributes(new[] { ConfigKeyRoomAttributeDefinition, ConfigKeySpaceAttributeDefinition })
                .Get();
        }

        /// <summary>
        /// Expects both key attributes to have been loaded by LoadRooms. ExtID comes from room.Id
        /// through an explicit conversion.
        /// </summary>
        private static PlannedRoomContainer Convert(Room room, DbAttributeDefinition roomKeyAttribute,
            DbAttributeDefinition spaceKeyAttribute)
        {
            return new PlannedRoomContainer
            {
                Native = room,
                ExtID = (PlannedRoomExtId)room.Id,
                RoomKey = new PlannedRoomKey(room.GetAttribute(roomKeyAttribute).Value),
                SpaceKey = new PlannedRoomKey(room.GetAttribute(spaceKeyAttribute).Value),
                Description = room.FunctionNumberAndName,
            };
        }
    }
}
