using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Runtime.Serialization;
using Galtenix.Tests.DataTemplates;
using Torvoza.Galtenix.Classes;
using Xunit;
using static Galtenix.Tests.Vulcan.VoActionTableTests;

namespace Galtenix.Tests.Client
{
    // The function program's tree pane (FunctionProgramTopWindow makes FPFieldTreeSelectorWin with
    // itself as owner) gives its tree view an FPTreeContextMenu, the menu its MenuInit fills. The windows can't be
    // made under Mono (they hold a Project), so their code is read from the compiled client: VO hands a chosen
    // entry's method name to the window that has it, the tree pane or the top window above it.
    public class VoFunctionProgramMenuTests
    {
        [Fact]
        public void The_tree_pane_gives_its_tree_view_the_menu_whose_entries_name_handlers_of_the_pane_or_its_top_window()
        {
            Assert.Contains("FPFieldTreeSelectorWin", CompiledCode.Constructed("Galtenix", "galteNix2.FunctionProgramTopWindow", ".ctor"));
            Assert.Contains("FPTreeContextMenu", CompiledCode.Constructed("Galtenix", ".FPFieldTreeSelectorWin", ".ctor"));
            Assert.Contains(".set_ContextMenu", CompiledCode.Calls("Galtenix", ".FPFieldTreeSelectorWin", ".ctor"));

            // MenuInit's entries: the method names (symbols) it adds and the action ids it appends (ldc.i4).
            var symbols = CompiledCode.Strings("Galtenix", ".FPFieldTreeSelectorWin", "MenuInit", (md, il, i) => il[i + 5] == 0x73 && il[i + 9] == 0x0A &&
                md.GetString(md.GetTypeReference((TypeReferenceHandle)md.GetMemberReference(MetadataTokens.MemberReferenceHandle(BitConverter.ToInt32(il, i + 6) & 0xFFFFFF)).Parent).Name) == "__Symbol");
            Assert.Equal(new[] { "SWITCHSHOWNOTE", "SWITCHSHOWPICTURE", "REMOVESELECTEDELEMENT", "SETFILTERONCURRENTLEVELITEM", "CLEARFILTER", "SHOWLEFT", "SHOWABOVE", "SWITCHEXPANDTREE" }, symbols);
            var ids = new List<int>();
            CompiledCode.Scan("Galtenix", ".FPFieldTreeSelectorWin", "MenuInit", (md, il, i) => { if (il[i] == 0x20 && BitConverter.ToInt32(il, i + 1) > 1024) ids.Add(BitConverter.ToInt32(il, i + 1)); });
            Assert.Equal(new[] { 1225, 1224 }, ids.Distinct());

            var appData = (AppData)FormatterServices.GetUninitializedObject(typeof(AppData));
            appData.InitActions();
            var handlers = MethodNames("Galtenix", ".FPFieldTreeSelectorWin");
            handlers.UnionWith(MethodNames("Galtenix", "galteNix2.FunctionProgramTopWindow"));
            foreach (var name in symbols.Concat(ids.Select(id => appData.Action(id - 1024).HyperLabel.NameSym.ToString())))
            {
                Assert.Contains(name.ToUpperInvariant(), handlers);
            }
        }
    }
}
