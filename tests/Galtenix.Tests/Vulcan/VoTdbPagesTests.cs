using System.IO;
using System.Linq;
using Galtenix.Tests.DataTemplates;
using Galtenix.Tests.Infrastructure;
using Torvoza.Galtenix.Library;
using Xunit;

namespace Galtenix.Tests.Vulcan
{
    // The system and component tab windows now make their maintenance and relation pages. The pages can't be made
    // under Mono (they hold a Project), so the SQL their Load and new-relation run - texts in the global namespace,
    // which VoTdbSqlTests leaves out, and the maintenance query put together from pieces - is read from the compiled
    // code and run on the domain schema.
    public class VoTdbPagesTests
    {
        [Fact]
        public void The_maintenance_page_lists_an_items_routines_and_a_new_relation_role_is_offered_next_time()
        {
            VoDatabase.WithConnection("vo_tdb_pages_",
                "INSERT INTO tdb_system_classification (id, parent, name, system_number) VALUES (2, NULL, 'Ventilation', '361');" +
                "INSERT INTO tdb_component_classification (classification, name) VALUES ('JV', 'Fan');" +
                "INSERT INTO tdb_system (id, classification_id, project_id, name) VALUES (5, 2, 'P1', 'Unit 1');" +
                "INSERT INTO tdb_component (id, classification, system, name, project_id) VALUES (9, 'JV', 5, 'Fan 1', 'P1');" +
                "INSERT INTO tdb_maintenance (id, maintenance_routine, interval_type, maintenance_interval) VALUES (3, 'Filter change', 'c', 90), (4, 'Belt check', 'c', 30);" +
                "INSERT INTO tdb_maintenance_system VALUES (5, 3); INSERT INTO tdb_maintenance_component VALUES (9, 3);",
                (vo, _) =>
                {
                    // TdbMaintenanceOccurrenceInSysCompListWindow.Load: the select, the system's or the component's
                    // join, the order.
                    var load = CompiledCode.Strings("Galtenix", ".TdbMaintenanceOccurrenceInSysCompListWindow", "Load", (m, il, i) => true);
                    foreach (var (join, id) in new[] { ("tdb_maintenance_system", 5), ("tdb_maintenance_component", 9) })
                    {
                        var sql = load.Single(t => t.StartsWith("SELECT")) + load.Single(t => t.Contains(join)) + load.Single(t => t.Contains("ORDER BY"));
                        var query = CSQLQuery.ExecuteQuery(vo, sql, new object[] { id });
                        Assert.True(query.Success, sql);
                        Assert.Equal(("Filter change", "361.1, 361.1-JV1"), (query.FieldGetStringByName("maintenance_routine"), query.FieldGetStringByName("used_for")));
                        query.Skip(1);
                        Assert.True(query.EOF);
                    }

                    // TdbRelationListWindow._GetConnectionRole: a role the user types is stored and then offered.
                    var roles = CompiledCode.Strings("Galtenix", ".TdbRelationListWindow", "_GetConnectionRole", (m, il, i) => true);
                    Assert.True(CSQLQuery.ExecuteNoneQuery(vo, roles.Single(t => t.StartsWith("INSERT")), new object[] { "feeds" }));
                    var offered = CSQLQuery.ExecuteQuery(vo, roles.Single(t => t.StartsWith("SELECT")), new object[0]);
                    Assert.Equal("feeds", offered.FieldGetStringByName("role"));
                });
        }
    }
}
