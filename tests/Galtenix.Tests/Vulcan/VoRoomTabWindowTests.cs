using System.Linq;
using Xunit;
using static Galtenix.Tests.Vulcan.VoDatabase;

namespace Galtenix.Tests.Vulcan
{
    // The room list's room tab window (RoomTabWindow's Init) makes the room core detail pages and follows the
    // project's zones (RoomPreferencesManager.GetZoneTopItem, through ZoneTopItemFactory.GetAll): the zone types, then
    // the zones, each hung under the type it names. The window can't be made under Mono (it holds a Project); the two
    // queries are read from the compiled code and run on the domain schema.
    public class VoRoomTabWindowTests
    {
        [Fact]
        public void The_zones_come_by_the_name_of_the_type_they_hang_under()
        {
            WithConnection("vo_room_tab_",
                "INSERT INTO zone_type (name) VALUES ('Fire'), ('Care');" +
                "INSERT INTO zone (zone_type, name) VALUES ('Fire', 'F2'), ('Care', 'Ward zone'), ('Fire', 'F1');",
                (vo, _) =>
                {
                    var types = Rows(vo, Sql("ZoneTypeFactory", "get_Query", "SELECT"));
                    var zones = Rows(vo, Sql("ZoneFactory", "get_Query", "SELECT"));

                    Assert.Equal(new[] { "Care", "Fire" }, types.Select(r => (string)r["name"]));
                    Assert.Equal(new[] { ("Care", "Ward zone"), ("Fire", "F1"), ("Fire", "F2") }, zones.Select(r => ((string)r["zone_type"], (string)r["name"])));
                });
        }
    }
}
