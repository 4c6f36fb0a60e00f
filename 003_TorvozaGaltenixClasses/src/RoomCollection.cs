/*
 * Sets up the shared item-collection base for rooms by giving it the table name and an attribute
 * map. Each attribute symbol is paired with its column in the room table.
 */
using System.Runtime.InteropServices;

using Vulcan;
using Vo.Library;

using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class RoomCollection : ItemCollection
    {
        public RoomCollection(Project oProject)
            : base(oProject)
        {
            this.cTableName = "room";
            // Each entry holds an attribute symbol, a column name and a flag. The six name and
            // number entries carry true and the two sqm entries carry false; what the flag
            // controls is decided by the base class.
            this.aAssignAttributeMap = new __Array(new __Usual[]
            {
                new __Array(new __Usual[] { new __Symbol("NAME"),				"name", 		true }),
                new __Array(new __Usual[] { new __Symbol("DESCRIPTION"),			"description", 	true }),
                new __Array(new __Usual[] { new __Symbol("ARCITECTNUMBER"),		"arcitect_no",	true }),
                new __Array(new __Usual[] { new __Symbol("DRAWINGNUMBER"),		"drawing_no",   true }),
                new __Array(new __Usual[] { new __Symbol("DRAWINGNAME"),			"drawing_name", true }),
                new __Array(new __Usual[] { new __Symbol("USERROOMNUMBER"),		"user_room_no", true }),
                new __Array(new __Usual[] { new __Symbol("ACTUALSQM"),			"actual_sqm", false }),
                new __Array(new __Usual[] { new __Symbol("PROGRAMMEDSQM"),		"programmed_sqm", false })
            });
        }
    }
}
