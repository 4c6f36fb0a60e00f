using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.Extensions;

namespace Domain.Services
{
    /// <summary>
    /// Copies one room's equipment into several room templates with a single statement.
    /// </summary>
    public class CopyItemsFromRoomToRoomTemplateService : ICopyItemsFromRoomToRoomTemplateService, ICopyItemsToService
    {
        private readonly ISqlExecuter executer;

        public CopyItemsFromRoomToRoomTemplateService(ISqlExecuter executer)
        {
            this.executer = executer;
        }

        public bool CanCopyItems(AbstractRoom fromRoom, IEnumerable<AbstractRoom> toRooms, int equipmentListTypeId, out string reason)
        {
            fromRoom.ThrowIfNull("fromRoom");
            toRooms.ThrowIfNull("toRooms");
            List<AbstractRoom> roomTemplates = toRooms.ToList();

            // The self-copy check only applies when exactly one target is given; with two or more
            // targets the source may be among them and still pass. A room and a template are never
            // the same, whatever their ids (Equals compares the kind and the id).
            if (roomTemplates.Count == 1)
            {
                if (fromRoom.Equals(roomTemplates.First()))
                {
                    reason = Languages.Language.GetLang("LANG_CANT_COPY_TO_ITSELF");
                    return false;
                }
            }

            reason = null;
            return true;
        }

        public bool CopyItems(AbstractRoom fromRoom, IEnumerable<AbstractRoom> toRooms, int equipmentListTypeId)
        {
            // Target ids are joined into the IN list; an empty target list yields "IN ()", which
            // the database will reject.
            var cmd = "SELECT copy_equipment(:fromRoomId, id, :equipmentListTypeId) from standard_room where id IN (" + string.Join(",", toRooms.Select(i => i.Id)) + ")";
            return executer.ExecuteNonQuery(cmd, new ParamDictionary
                                            {
                                                {"fromRoomId", fromRoom.Id},
                                                {"equipmentListTypeId", equipmentListTypeId}
                                            });
        }

        /// <summary>
        /// Always reports false for this direction, so callers never see existing occurrences here.
        /// </summary>
        public bool ContainsOccurrences(IEnumerable<RoomTemplate> roomTemplates, int equipmentListTypeId)
        {
            return false;
        }
    }
}
