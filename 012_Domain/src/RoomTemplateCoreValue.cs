/*
 * Holds one named core value of a room template as text.
 */
using Infrastructure.ORM;

namespace Domain {
    public class RoomTemplateCoreValue : DbParametricItem {
        public RoomTemplate RoomTemplate { get; set; }
        public string RoomTemplateCoreFieldType { get; set; }
        public string Value { get; set; }
    }
}
