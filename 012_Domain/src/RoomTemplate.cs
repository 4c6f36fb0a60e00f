/*
 * Defines a room template whose RDS status is derived from its template type, and which is
 * read-only for users without write permission on rooms.
 */
namespace Domain
{
    public class RoomTemplate : AbstractRoom, ISupportFile<RoomTemplateFile>
    {
        public const int NoEquipmentListTypeId = 0;

        public int EquipmentListTypeId { get; set; }

        public string TemplateType { get; set; }

        public override RDSStatus RdsType
        {
            get
            {
                // A TemplateType of "E" gives RDSStatus.None. Any other value, including "R" or
                // null, gives RDSStatus.Unique.
                return this.TemplateType == EquipmentListRoomTemplateType ? RDSStatus.None : RDSStatus.Unique;
            }

            // Assignments are ignored, so the value always comes from TemplateType.
            set
            {
            }
        }

        public const string RDSRoomTemplateType = "R";
        public const string EquipmentListRoomTemplateType = "E";

        protected override object ObjectId
        {
            get
            {
                return this.Id;
            }
        }

        public override bool IsReadOnly(IUserPermission user)
        {
            // Read-only unless the user's RoomRights pass HasWritePermission.
            return user.RoomRights.HasWritePermission() == false;
        }
    }
}
