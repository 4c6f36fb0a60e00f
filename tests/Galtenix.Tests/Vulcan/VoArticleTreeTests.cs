using System.Linq;
using Galtenix.Tests.DataTemplates;
using Xunit;
using static Galtenix.Tests.Vulcan.VoDatabase;

namespace Galtenix.Tests.Vulcan
{
    // The item tree's Rename level (061 TreeWindow.RenameLevel hands the manager the level's id, the name and
    // the number, as texts). The tree can't be made under Mono (it holds a Project), so ArticleManager.UpdateLevelInDB's
    // statement is read from the compiled code and run as it runs it on the domain schema.
    public class VoArticleTreeTests
    {
        [Fact]
        public void Renaming_an_item_level_saves_its_number_and_name_on_that_level_alone()
        {
            WithConnection("vo_article_tree_", "INSERT INTO article_func_structure (level_id, no, name, view_type) VALUES (1, '1', 'Furniture', 'A'), (2, '2', 'Lamps', 'A');", (vo, _) =>
            {
                var sql = CompiledCode.Strings("Galtenix", ".ArticleManager", "UpdateLevelInDB", (m, il, i) => true).Single(t => t.StartsWith("UPDATE"));
                Assert.True(new Vo.Library.SQLQuery(vo, sql, new global::Vulcan.__Array(new global::Vulcan.__Usual[] { "3", "Tables", "1" }), global::Vulcan.__Usual._NIL).Success);
                var levels = Rows(vo, "SELECT no, name, view_type FROM article_func_structure ORDER BY level_id");
                Assert.Equal(new[] { ("3", "Tables", "A"), ("2", "Lamps", "A") }, levels.Select(r => ((string)r["no"], (string)r["name"], (string)r["view_type"])));
            });
        }
    }
}
