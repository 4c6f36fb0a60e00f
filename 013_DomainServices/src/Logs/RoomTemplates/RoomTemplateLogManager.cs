/*
 * Gathers a room template's log from up to two legacy log parts chosen by the options, then merges
 * and sorts their entries.
 */
using Domain.Services.Logs.RoomTemplates;
using Infrastructure.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services.Logs.RoomTemplates
{
    public class RoomTemplateLogManager
    {
        private readonly Func<DynGui.WindowCache> dynGuiCache;

        public RoomTemplateLogManager(Func<DynGui.WindowCache> dynGuiCache)
        {
            this.dynGuiCache = dynGuiCache;
        }

        public IEnumerable<ILogEntry> GetLogsForId(int roomTempalteId, ISqlExecuter executer, RoomTemplateLogManagerGetLogOptions options)
        {
            var roomTemplateLogParts = new List<ILogPartDescriptor>();

            if (options.GetAll || options.GetCore)
            {
                // The core part reads log_standard_room with HasActionAndField set and
                // HasDynamicGui cleared. dynGuiCache is invoked anew for each part built.
                var roomTemplateLogPart = new LegacyLogRelationAnalyzer(dynGuiCache(), "room", "log_standard_room")
                {
                    Settings = { HasActionAndField = true, HasDynamicGui = false }
                };
                roomTemplateLogParts.Add(roomTemplateLogPart);
            }
            if (options.GetAll || options.GetRDS)
            {
                // The RDS part reads log_rfp_data_std_room with the opposite settings: no action
                // and field, and dynamic GUI on.
                var roomTemplateLogPart = new LegacyLogRelationAnalyzer(dynGuiCache(), "room", "log_rfp_data_std_room")
                {
                    Settings = { HasActionAndField = false, HasDynamicGui = true }
                };
                roomTemplateLogParts.Add(roomTemplateLogPart);
            }

            // Ordered newest first, then by Action and Field; ToList runs the queries now, and an
            // empty options object yields an empty list.
            var roomTemplateLog =
                (from lm in roomTemplateLogParts
                 from l in lm.GetById(roomTempalteId, executer)
                 orderby l.Time descending, l.Action, l.Field
                 select l).ToList();

            return roomTemplateLog;
        }
    }
}
