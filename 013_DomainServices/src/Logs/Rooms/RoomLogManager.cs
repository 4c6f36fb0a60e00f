/*
 * Gathers a room's log from up to three legacy log parts chosen by the options, then merges their
 * entries newest first into one list.
 */
using Domain.Services.Logs.Rooms;
using Infrastructure.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services.Logs.Rooms
{
    public class RoomLogManager
    {
        private readonly Func<DynGui.WindowCache> dynGuiCache;

        public RoomLogManager(Func<DynGui.WindowCache> dynGuiCache)
        {
            this.dynGuiCache = dynGuiCache;
        }

        public IEnumerable<ILogEntry> GetLogsForId(int roomId, ISqlExecuter executer, RoomLogManagerGetLogOptions options)
        {
            var roomLogParts = new List<ILogPartDescriptor>();

            if (options.GetAll || options.GetCore)
            {
                // The core room log has HasActionAndField on and HasDynamicGui off. dynGuiCache is
                // called for each part, so each part gets whatever cache the delegate returns at
                // that moment.
                var roomLogPart = new LegacyLogRelationAnalyzer(dynGuiCache(), "room", "log_room")
                {
                    Settings = { HasActionAndField = true, HasDynamicGui = false }
                };
                roomLogParts.Add(roomLogPart);
            }
            if (options.GetAll || options.GetRDS)
            {
                // The RDS part uses the reverse settings, matching the room template manager's RDS
                // part.
                var roomLogPart = new LegacyLogRelationAnalyzer(dynGuiCache(), "room", "log_rfp_data_room")
                {
                    Settings = { HasActionAndField = false, HasDynamicGui = true }
                };
                roomLogParts.Add(roomLogPart);
            }
            if (options.GetAll || options.GetEquipmentLists)
            {
                // The equipment list part passes room_id where the other parts pass room, and uses
                // the core part's settings.
                var roomLogPart = new LegacyLogRelationAnalyzer(dynGuiCache(), "room_id", "log_article_room_quantity")
                {
                    Settings = { HasActionAndField = true, HasDynamicGui = false }
                };
                roomLogParts.Add(roomLogPart);
            }
            // Sorted by Time descending, then by Action and Field; with no option set, the parts
            // list is empty and so is the result.
            var roomLog =
                (from lm in roomLogParts
                 from l in lm.GetById(roomId, executer)
                 orderby l.Time descending, l.Action, l.Field
                 select l).ToList();

            return roomLog;
        }
    }
}
