using System.Collections.Generic;
using System.Reflection.Metadata.Ecma335;
using Galtenix.Tests.DataTemplates;
using Xunit;

namespace Galtenix.Tests.Client
{
    // Issue 60, item 1: the level trees' context menu. PurchaseViewWindow makes PurchaseTreeWindow (owner, project), as
    // TdbSystemNavigationWindows makes the TDB trees; all are LevelItemTreeWindows. Mono can't make them (they hold a
    // Project), so what they run is read from their IL.
    public class VoTreeContextMenuTests
    {
        [Fact]
        public void A_level_tree_gives_its_tree_view_the_menu_its_MenuInit_fills_from_the_selected_items_actions()
        {
            List<string> Calls(string method)
            {
                var calls = new List<string>();
                CompiledCode.Scan("Vo.ProjectLibrary", "Vo.ProjectLibrary.LevelItemTreeWindow", method, (md, il, i) =>
                {
                    // A call's token: a method of the assembly (0x06) or a member reference (0x0A) within its table.
                    var row = System.BitConverter.ToInt32(il, i + 1) & 0xFFFFFF;
                    if (row > 0 && (il[i + 4] == 0x06 && row <= md.GetTableRowCount(TableIndex.MethodDef) || il[i + 4] == 0x0A && row <= md.GetTableRowCount(TableIndex.MemberRef)))
                        calls.Add(CompiledCode.CalledName(md, il, i));
                });
                return calls;
            }

            // Made with its project, the tree window hands its tree view a DynamicMenu once ...
            Assert.Contains("DynamicMenu", CompiledCode.Constructed("Vo.ProjectLibrary", "Vo.ProjectLibrary.LevelItemTreeWindow", ".ctor"));
            Assert.Contains(".set_ContextMenu", Calls(".ctor"));
            // ... which MenuInit fills, each time it opens, with the selected item's actions (a tender group's 1139, 1141,
            // 1189 ...: VoActionTableTests finds their methods on PurchaseTreeWindow).
            var menuInit = Calls("MenuInit");
            Assert.Contains(".get_ContextMenuAIDs", menuInit);
            Assert.Contains("DynamicMenu.BuildMenu", menuInit);
        }
    }
}
