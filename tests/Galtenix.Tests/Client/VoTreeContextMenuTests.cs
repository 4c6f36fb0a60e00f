using Galtenix.Tests.DataTemplates;
using Xunit;

namespace Galtenix.Tests.Client
{
    // The level trees' context menu. PurchaseViewWindow makes PurchaseTreeWindow (owner, project), as
    // TdbSystemNavigationWindows makes the TDB trees; all are LevelItemTreeWindows. Mono can't make them (they hold a
    // Project), so what they run is read from their IL.
    public class VoTreeContextMenuTests
    {
        [Fact]
        public void A_level_tree_gives_its_tree_view_the_menu_its_MenuInit_fills_from_the_selected_items_actions()
        {
            // Made with its project, the tree window hands its tree view a DynamicMenu once ...
            Assert.Contains("DynamicMenu", CompiledCode.Constructed("Vo.ProjectLibrary", "Vo.ProjectLibrary.LevelItemTreeWindow", ".ctor"));
            Assert.Contains(".set_ContextMenu", CompiledCode.Calls("Vo.ProjectLibrary", "Vo.ProjectLibrary.LevelItemTreeWindow", ".ctor"));
            // ... which MenuInit fills, each time it opens, with the selected item's actions (a tender group's 1139, 1141,
            // 1189 ...: VoActionTableTests finds their methods on PurchaseTreeWindow).
            var menuInit = CompiledCode.Calls("Vo.ProjectLibrary", "Vo.ProjectLibrary.LevelItemTreeWindow", "MenuInit");
            Assert.Contains(".get_ContextMenuAIDs", menuInit);
            Assert.Contains("DynamicMenu.BuildMenu", menuInit);
        }
    }
}
