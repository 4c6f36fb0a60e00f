using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Runtime.Serialization;
using Torvoza.Galtenix.Classes;
using Xunit;

namespace Galtenix.Tests.Vulcan
{
    // The action table that _Menu.AppendItem(id), _ToolbarWithIcons.AppendItemAID and ContextMenu.AddAID
    // read through Project.Action(id - 1024). AppData is made without its constructor (that reads the database's
    // preferences); the windows can't be made under Mono, so the methods they hold are read from their metadata.
    public class VoActionTableTests
    {
        [Fact]
        public void Each_id_a_window_appends_names_a_method_the_window_holds_and_an_unknown_id_gives_none()
        {
            var appData = (AppData)FormatterServices.GetUninitializedObject(typeof(AppData));
            appData.InitActions();

            void Check(string assembly, string type, params int[] ids)
            {
                var methods = MethodNames(assembly, type);
                foreach (var id in ids)
                {
                    var action = appData.Action(id - 1024);
                    Assert.Equal(id, action.AID);
                    Assert.Contains(action.HyperLabel.NameSym.ToString(), methods);
                }
            }

            // The Midafen/TDB view's tool bar, the template equipment window's and the DynGui editor's menu.
            Check("Galtenix", ".TdbViewWindow", 1230, 1240, 1239, 1301, 1154, 1292, 1370, 1186, 1351);
            Check("Galtenix", ".StdRoomArticleQuantityWindow", 1262, 1098, 1213, 1090, 1077, 1078, 1082, 1125);
            Check("Vo.ProjectLibrary", "Vo.ProjectLibrary.DynamicTabWindowEditor", 1085, 1086, 1087, 1270, 1324, 1325, 1326, 1192, 1191, 1179);

            // A tree window's context menu (LevelItemTreeWindow.MenuInit -> DynamicMenu.BuildMenu) lists the selected
            // item's ContextMenuAIDs, { id, caption, enabled } each: the purchase tree's items' ids.
            var purchaseTree = MethodNames("Vo.ProjectLibrary", "Vo.ProjectLibrary.PurchaseTreeWindow");
            foreach (var item in new[] { typeof(PurchaseItem), typeof(TenderGroup), typeof(Tender), typeof(Offer), typeof(Agreement), typeof(Order) })
            {
                var aids = ((LevelItem)FormatterServices.GetUninitializedObject(item)).ContextMenuAIDs;
                for (int i = 0; i < (int)VulcanRTFuncs.Functions.ALen(aids); i++)
                {
                    Assert.Contains(appData.Action((int)aids.__GetElement(new[] { i, 0 }) - 1024).HyperLabel.NameSym.ToString(), purchaseTree);
                }
            }

            Assert.Null(appData.Action(1026 - 1024));
            Assert.Null(appData.Action(0));
            Assert.Null(appData.Action(5000));
        }

        // The upper-case names of the methods the type and its bases in the same assembly declare.
        internal static HashSet<string> MethodNames(string assembly, string typeName)
        {
            using (var pe = new PEReader(File.OpenRead(Assembly.Load(assembly).Location)))
            {
                var md = pe.GetMetadataReader();
                var names = new HashSet<string>();
                var type = md.TypeDefinitions.Select(md.GetTypeDefinition).Single(t => md.GetString(t.Namespace) + "." + md.GetString(t.Name) == typeName);
                while (true)
                {
                    names.UnionWith(type.GetMethods().Select(m => md.GetString(md.GetMethodDefinition(m).Name).ToUpperInvariant()));
                    if (type.BaseType.Kind != HandleKind.TypeDefinition)
                    {
                        return names;
                    }
                    type = md.GetTypeDefinition((TypeDefinitionHandle)type.BaseType);
                }
            }
        }
    }
}
