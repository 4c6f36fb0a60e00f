using System;
using System.Linq;
using Galtenix.Tests.DataTemplates;
using Xunit;
using static Galtenix.Tests.Vulcan.VoDatabase;

namespace Galtenix.Tests.Vulcan
{
    // The advanced search (AbstractSearchViewWindow) now has its saved filters box and the manager of its kind: Show lists
    // the manager's saved searches (Manager.SavedSearches), Save Filter stores one (SearchViewWindowResult.Save). The window
    // can't be made under Mono (it holds a Project): both texts are read from the compiled code and run on the schema.
    public class VoAdvancedSearchTests
    {
        [Fact]
        public void The_saved_filters_box_lists_the_kinds_shared_filters_and_the_users_own_by_name()
        {
            WithConnection("vo_advsearch_", "", (vo, server) =>
            {
                var nextId = Sql("SearchViewWindowResult", "Save", "SELECT nextval");
                var insert = Sql("SearchViewWindowResult", "Save", "INSERT INTO report_saved");
                var tdb = CompiledCode.Strings("CsLibrary", "Torvoza.Galtenix.Classes.TdbManager", ".ctor", (m, il, i) => true).Single();
                // As Save stores them: an administrator's shared filter has no user name, anyone else's their own.
                foreach (var (name, user, kind) in new[] { ("Beds", (object)DBNull.Value, "Article"), ("Anna's chairs", server.Username, "Article"), ("Other's", "someone_else", "Article"), ("Wards", server.Username, "Room"), ("Pumps", server.Username, tdb) })
                {
                    var id = Convert.ToInt32(Rows(vo, nextId, "report_saved_id_seq").Single().Values.Single());
                    Rows(vo, insert, id, name, user, kind, "Name = bed", "", "", "(a.name ILIKE 'bed')");
                }

                var listed = Rows(vo, Sql("Manager", "get_SavedSearches", "SELECT"), "Article");

                Assert.Equal(new[] { "Anna's chairs", "Beds" }, listed.Select(r => (string)r["name"]));
                Assert.Equal("(a.name ILIKE 'bed')", listed[1]["where_part"]);
                Assert.Equal("Pumps", Rows(vo, Sql("Manager", "get_SavedSearches", "SELECT"), tdb).Single()["name"]);
            });
        }
    }
}
