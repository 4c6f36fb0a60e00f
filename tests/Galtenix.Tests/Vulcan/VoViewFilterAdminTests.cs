using System.Linq;
using Galtenix.Tests.DataTemplates;
using Torvoza.Galtenix.Library;
using Xunit;

namespace Galtenix.Tests.Vulcan
{
    // The room data sheet view filter admin window (RfpViewAdminWindow) now makes its view type row and filter
    // trees over the tables its Init names. The windows can't be made under Mono (they hold a Project), so the SQL
    // they put together with those tables is read from the compiled code and run on the domain schema.
    public class VoViewFilterAdminTests
    {
        private static string Join(string assembly, string type, string method, string start, params string[] names) =>
            string.Concat(CompiledCode.Strings(assembly, type, method, (m, il, i) => true).SkipWhile(t => t != start).Take(names.Length + 1).Select((t, n) => n < names.Length ? t + names[n] : t));

        [Fact]
        public void A_view_type_is_made_listed_filled_copied_and_deleted_on_the_tables_the_rfp_kind_names()
        {
            var names = CompiledCode.Strings("Galtenix", ".RfpViewAdminWindow", ".ctor", (m, il, i) => true);
            Assert.Equal(new[] { "rfp_view", "rfp_view_type", "type" }, names.Take(3));
            string view = names[0], type = names[1];
            const string Detail = ".RFPViewFilterAdminDetailWindow", Base = "Vo.ProjectLibrary.DynamicViewFilterAdminDetailWindow", Trees = "Vo.ProjectLibrary.DynamicViewFilterSelectionWindow";
            VoDatabase.WithConnection("vo_view_filter_", string.Empty, (vo, _) =>
            {
                Assert.True(CSQLQuery.ExecuteNoneQuery(vo, Join("Galtenix", Detail, "NewViewType", "INSERT INTO ", type), new object[] { "Walls", false, true }));
                Assert.True(CSQLQuery.ExecuteNoneQuery(vo, Join("Galtenix", Detail, "NewViewType", "INSERT INTO ", type), new object[] { "Basic", true, false }));
                var load = VoDatabase.Rows(vo, Join("Galtenix", Detail, "Load", "SELECT * FROM ", type));
                Assert.Equal(new[] { "Basic", "Walls" }, load.Select(r => (string)r["type"]));

                // SaveType: the type's rows not kept are deleted, the new elements inserted; the filter reads them back.
                Assert.True(CSQLQuery.ExecuteNoneQuery(vo, Join("Vo.ProjectLibrary", Trees, "SaveType", "DELETE FROM ", view), new object[] { "Walls" }));
                Assert.True(CSQLQuery.ExecuteNoneQuery(vo, Join("Vo.ProjectLibrary", Trees, "SaveType", "INSERT INTO ", view) + "(?,?,?,?)", new object[] { "1", "2", "3", "Walls" }));
                var filter = VoDatabase.Rows(vo, Join("Vo.ProjectLibrary", "Vo.ProjectLibrary.DynamicCacheFilter", "BuildCacheFilter", "SELECT * FROM ", view), "Walls");
                Assert.Equal("123", filter.Select(r => (string)r["flag_no"] + r["group_no"] + r["group_element_no"]).Single());

                // Copy: the new type and the old type's elements under it, in one text.
                var copy = CompiledCode.Strings("Vo.ProjectLibrary", Base, "Copy", (m, il, i) => true).SkipWhile(t => t != "INSERT INTO ").Take(5).ToList();
                Assert.True(CSQLQuery.ExecuteNoneQuery(vo, copy[0] + type + copy[1] + "type" + copy[2] + view + copy[3] + view + copy[4], new object[] { "Walls 2", "Walls 2", "Walls" }));
                Assert.Single(VoDatabase.Rows(vo, "SELECT * FROM rfp_view WHERE type = ?", "Walls 2"));

                var delete = CompiledCode.Strings("Vo.ProjectLibrary", Base, "Delete", (m, il, i) => true).SkipWhile(t => t != "DELETE FROM ").Take(3).ToList();
                Assert.True(CSQLQuery.ExecuteNoneQuery(vo, delete[0] + type + delete[1] + "type" + delete[2], new object[] { "Walls" }));
                // The copy's flags are false as New's: the default type stays first in Load's order.
                Assert.Equal(new[] { "Basic", "Walls 2" }, VoDatabase.Rows(vo, Join("Galtenix", Detail, "Load", "SELECT * FROM ", type)).Select(r => (string)r["type"]));
            });
        }

        // ArticleViewAdminWindow (the settings menu's item view filter) makes its panes over the item tables with the base
        // type row, whose New, Edit and Load name only the type; the item manager's filter manager lists the types.
        [Fact]
        public void The_item_kind_makes_renames_and_lists_view_types_on_article_view_type()
        {
            Assert.Equal(new[] { "article_view", "article_view_type", "type" }, CompiledCode.Strings("Galtenix", ".ArticleViewAdminWindow", ".ctor", (m, il, i) => true).Take(3));
            const string Base = "Vo.ProjectLibrary.DynamicViewFilterAdminDetailWindow";
            VoDatabase.WithConnection("vo_article_view_", string.Empty, (vo, _) =>
            {
                foreach (var name in new[] { "Kitchen", "Beds" })
                    Assert.True(CSQLQuery.ExecuteNoneQuery(vo, Join("Vo.ProjectLibrary", Base, "NewViewType", "INSERT INTO ", "article_view_type", "type"), new object[] { name }));
                Assert.True(CSQLQuery.ExecuteNoneQuery(vo, Join("Vo.ProjectLibrary", Base, "Edit", "UPDATE ", "article_view_type", "type", "type"), new object[] { "Wards", "Beds" }));
                Assert.Equal(new[] { "Kitchen", "Wards" }, VoDatabase.Rows(vo, CompiledCode.Strings("Vo.ProjectLibrary", Base, "Load", (m, il, i) => true).Single(t => t.StartsWith("SELECT")) + "article_view_type").Select(r => (string)r["type"]).OrderBy(t => t));
                var listed = CompiledCode.Strings("Galtenix", ".ArticleViewFilterManager", "GetAllViewTypes", (m, il, i) => true).Single(t => t.StartsWith("SELECT"));
                Assert.Equal(new[] { "Kitchen", "Wards" }, VoDatabase.Rows(vo, listed).Select(r => (string)r["type"]));
            });
        }
    }
}
