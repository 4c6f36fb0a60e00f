/*
 * Plugs the rooms area into a module host. Its only registration work is adding one GUID string
 * mapped to the room list view model type to a shared static map. The property mapper and title
 * rule hooks do nothing.
 */
using System;
using System.Collections.Generic;
using Desktop.Common;
using Desktop.Rooms.RoomList;
using Infrastructure.Modules;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Extensions;
using PGK.Extensions;

namespace Desktop.Rooms
{
    public class RoomModule : IGaltenixModule
    {
        public int DesiredOrder
        {
            // Constant value that no state changes.
            get { return 200; }
        }

        public void RegisterWithItemPropertyMapperFactory(IItemPropertyMapperFactory itemPropertyMapperFactory)
        {
        }

        public void RegisterGuidToTypeMappings()
        {
            // The key is a braced GUID string, not a Guid value.
            GuidToTypeMap.GuidToTypeMapping.AddRangeUnique(
                new Dictionary<string, Type>
                {
                    {"{341B8ADC-6881-4163-BDEB-53885642AD7F}", typeof (RoomListViewModel)}
                }
                );
        }

        public void RegisterTitleGenerationRules()
        {
        }
    }
}
