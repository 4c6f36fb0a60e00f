/*
 * Reads the client assembly's metadata and IL without loading its types, to check the ribbon of
 * each perspective. The perspective's constructor names its toolbar configuration through a Func
 * parameter, and that configuration's constructor names the tabs. Created scans each tab's method
 * bodies for calls to a generic Create, collects the type argument and follows calls into methods
 * of other tabs. Names renders signature types in the same Namespace.Name form that FullName gives
 * definitions, so decoded parameter types can be looked up in the type dictionary.
 */
extern alias client;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using Xunit;

namespace Galtenix.Tests.ClientToolbar
{
    /// <summary>
    /// The ribbon of a perspective. The client's container builds a perspective's
    /// configuration with a Func of its toolbar configuration, whose constructor takes the tabs, and each tab
    /// makes its buttons' commands with the command factory (cmdFactory.Create&lt;T&gt;()) when its groups
    /// are built. The tabs' buttons are WPF-bound (Mono can't load ToolbarButtonViewModel), so that path is
    /// followed in the client's IL: perspective -> toolbar configuration -> tabs -> the commands each tab's
    /// methods (and the other tabs' helpers they call) create.
    /// </summary>
    public class PerspectiveToolbarTests
    {
        /// <summary>
        /// Prefix that the perspective names in the test data are relative to; it ends in a dot.
        /// </summary>
        private const string Views = "Galtenix.Client.MainViews.";

        /// <summary>
        /// Each row gives a perspective type below Views and, separated by spaces, the short names
        /// of commands that some tab of its toolbar must create; it does not matter which tab.
        /// </summary>
        [Theory]
        [InlineData("Rooms.RoomPerspectiveConfiguration", "CreateRoomSimpleCommand CreateRoomFromTemplateCommand MergeRoomCommand ToggleShowHideDeletedRoomsCommand " +
            "OpenRoomNameEditorDialogCommand EditRoomGroupTypeRdsViewFilterCommand RoomImportCommand RoomUpdateCommand RoomLevelImportCommand RoomImportEquipmentCommand " +
            "RoomImportDocumentsCommand AddRoomLevelFileCommand LinkFilesToRoomLevelsCommand CheckForOverSpecifiedIntegrityRulesCommand CheckForUnderSpecifiedIntegrityRulesCommand " +
            "ShowRdsDerivedValuesCommand OpenRdsIntegrityRuleDialogCommand ExportIfcCommand SaveBimCommand CloseIfcFileCommand SynchronizeRoomWithIfcCommand HighlightRoomsCommand " +
            "ToggleIfcSpaceWireFrameCommand SwitchTemplateCommand ImportRoomsFromIfcCommand")]
        [InlineData("RoomTemplates.RoomTemplatePerspectiveConfiguration", "RoomTemplateImportCommand RoomTemplateUpdateCommand RoomTemplateImportEquipmentCommand")]
        [InlineData("Articles.ArticlePerspectiveConfiguration", "ArticleImportCommand ArticleUpdateCommand ArticleImportProductsCommand ImportOccurrenceCommand " +
            "ImportOccurrenceByClassificationCommand ImportProductCommand SynchronizeOccurrencesWithIfcCommand HighlightOccurrencesCommand ExportIfcCommand SaveBimCommand CloseIfcFileCommand")]
        [InlineData("Systems.SystemPerspectiveConfiguration", "SetSystemSupplierCommand ConvertMemberToBaseComponentCommand CreateArticleCommand ExportIfcCommand SaveBimCommand CloseIfcFileCommand " +
            "CreateSystemComponentCommand")]
        [InlineData("Documents.DocumentPerspectiveConfiguration", "DownloadFileClassificationDocumentsCommand CreateFileClassificationCommand")]
        public void Every_tab_of_the_perspective_builds_groups_and_the_perspectives_commands_are_on_them(string perspective, string commands)
        {
            // The file behind the aliased client assembly is opened as a PE image, and the using
            // block disposes the reader and with it the stream.
            using (var pe = new PEReader(File.OpenRead(typeof(client::Galtenix.Client.WCF.WcfServiceProvider).Assembly.Location)))
            {
                var md = pe.GetMetadataReader();
                // Keys are FullName strings, with nested types joined by a plus, so they match
                // what Names produces for definitions; two types sharing a full name would make
                // this throw.
                var types = md.TypeDefinitions.ToDictionary(t => FullName(md, t));
                // Exactly one constructor parameter must be a Func of a type under Views; cutting
                // off the Func prefix and the closing bracket leaves that type's full name, so
                // System.Func`1<P.Q> becomes P.Q.
                var toolbar = Parameters(md, types[Views + perspective]).Single(p => p.StartsWith("System.Func`1<" + Views)).Substring("System.Func`1<".Length).TrimEnd('>');
                // Only parameters defined in this assembly whose base chain reaches the tab view
                // model count; the dictionary check drops referenced types before IsTab is asked.
                var tabs = Parameters(md, types[toolbar]).Where(p => types.ContainsKey(p) && IsTab(md, types[p])).ToList();

                // Each tab gets its own seen set, so a helper tab reached from several tabs is
                // scanned once for each of them, while a cycle of calls between tabs still ends.
                var created = tabs.ToDictionary(tab => tab, tab => Created(pe, md, types[tab], new HashSet<TypeDefinitionHandle>()));

                // At least two tabs are expected; the toolbar's name serves as the failure
                // message.
                Assert.True(tabs.Count >= 2, toolbar);
                Assert.All(tabs, tab => Assert.True(md.GetTypeDefinition(types[tab]).GetMethods().Any(m => md.GetString(md.GetMethodDefinition(m).Name) == "OnBuildGroups"), tab + " builds no group"));
                var all = created.Values.SelectMany(c => c).ToList();
                // A command passes if any tab created it, and duplicates in the pooled list do no
                // harm.
                Assert.All(commands.Split(' '), command => Assert.Contains(command, all));
            }
        }

        // The views menu of a perspective's panes offers its layouts; restoring the default layout (the event
        // PanesViewModel listens for) is made there too.
        [Fact]
        public void The_views_menu_the_panes_load_restores_the_default_layout()
        {
            Assert.Contains("ViewsMenuViewModel", DataTemplates.CompiledCode.Constructed("Galtenix", "Galtenix.Client.Shell.Perspectives.PanesViewModel", "Load"));
            Assert.Contains("RestoreDefaultLayoutCommand", DataTemplates.CompiledCode.Constructed("Galtenix", "Galtenix.Client.Shell.ViewsMenuViewModel", ".ctor"));
        }

        // The commands (short names) made by ICommandFactory.Create<T> in the tab's methods and in the methods of
        // other tabs they call.
        private static List<string> Created(PEReader pe, MetadataReader md, TypeDefinitionHandle tab, HashSet<TypeDefinitionHandle> seen)
        {
            var found = new List<string>();
            // A tab already scanned in this walk adds nothing, which stops mutual calls from
            // recursing forever and keeps a tab's commands from being counted twice in one walk.
            if (!seen.Add(tab))
            {
                return found;
            }

            // Methods without a body, such as abstract or extern ones, have a zero address and are
            // skipped.
            foreach (var method in md.GetTypeDefinition(tab).GetMethods().Select(md.GetMethodDefinition).Where(m => m.RelativeVirtualAddress != 0))
            {
                var il = pe.GetMethodBody(method.RelativeVirtualAddress).GetILBytes();
                // Every byte is tried as an opcode; the bound keeps the four token bytes after it
                // inside the body.
                for (var i = 0; i + 4 < il.Length; i++)
                {
                    // call (0x28) or callvirt (0x6F) of a method instantiation (table 0x2B) or a method of this assembly (0x06).
                    if (il[i] != 0x28 && il[i] != 0x6F)
                    {
                        continue;
                    }

                    // The token is the next four bytes, little-endian, so il[i + 4] is its top
                    // byte, the metadata table, and the low 24 bits are the row.
                    var token = System.BitConverter.ToInt32(il, i + 1);
                    // The row must lie within the method-spec table, so a stray byte pattern that
                    // only looks like a call can't produce a handle past the table's end.
                    if (il[i + 4] == 0x2B && (token & 0xFFFFFF) <= md.GetTableRowCount(TableIndex.MethodSpec))
                    {
                        var spec = md.GetMethodSpecification((MethodSpecificationHandle)MetadataTokens.EntityHandle(token));
                        // Counts only an instantiation of a generic method named Create whose
                        // method is a member reference.
                        if (spec.Method.Kind == HandleKind.MemberReference && md.GetString(md.GetMemberReference((MemberReferenceHandle)spec.Method).Name) == "Create")
                        {
                            // The spec's signature is its list of type arguments, and each is cut
                            // to a short name: A.B.Foo`1<A.C> gives A.B.Foo`1, then Foo`1, then
                            // Foo.
                            found.AddRange(spec.DecodeSignature(new Names(md), null).Select(name => name.Split('<')[0].Split('.').Last().Split('`')[0]));
                        }
                    }
                    else if (il[i + 4] == 0x06 && (token & 0xFFFFFF) <= md.GetTableRowCount(TableIndex.MethodDef))
                    {
                        // A call to a method defined in this assembly is followed only when the
                        // declaring type is itself a tab, so commands made in another tab's
                        // helpers are credited to this tab.
                        var declaring = md.GetMethodDefinition((MethodDefinitionHandle)MetadataTokens.EntityHandle(token)).GetDeclaringType();
                        if (IsTab(md, declaring))
                        {
                            found.AddRange(Created(pe, md, declaring, seen));
                        }
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// True when the base chain, followed through definitions in this assembly, reaches a
        /// referenced type named ToolbarTabViewModel, compared by name only; a generic base (a type
        /// specification) or no base gives false.
        /// </summary>
        private static bool IsTab(MetadataReader md, TypeDefinitionHandle type)
        {
            var baseType = md.GetTypeDefinition(type).BaseType;
            switch (baseType.Kind)
            {
                case HandleKind.TypeReference:
                    return md.GetString(md.GetTypeReference((TypeReferenceHandle)baseType).Name) == "ToolbarTabViewModel";
                case HandleKind.TypeDefinition:
                    return IsTab(md, (TypeDefinitionHandle)baseType);
                default:
                    return false;
            }
        }

        // The parameter types of the type's (single) constructor.
        private static ImmutableArray<string> Parameters(MetadataReader md, TypeDefinitionHandle type)
        {
            // Single throws unless there is exactly one instance constructor; a static constructor
            // is named .cctor and is not counted.
            return md.GetTypeDefinition(type).GetMethods().Select(md.GetMethodDefinition).Single(m => md.GetString(m.Name) == ".ctor")
                .DecodeSignature(new Names(md), null).ParameterTypes;
        }

        /// <summary>
        /// A nested type is named after its declaring type with a plus, as Outer+Inner, and a
        /// top-level type as Namespace.Name.
        /// </summary>
        private static string FullName(MetadataReader md, TypeDefinitionHandle handle)
        {
            var type = md.GetTypeDefinition(handle);
            return (type.IsNested ? FullName(md, type.GetDeclaringType()) + "+" : md.GetString(type.Namespace) + ".") + md.GetString(type.Name);
        }

        /// <summary>Type names of signatures: Namespace.Name, generic instances as Name`n&lt;args&gt;.</summary>
        private sealed class Names : ISignatureTypeProvider<string, object>
        {
            private readonly MetadataReader md;

            public Names(MetadataReader md) => this.md = md;

            /// <summary>
            /// Definitions reuse FullName, so decoded names agree with the dictionary keys.
            /// </summary>
            public string GetTypeFromDefinition(MetadataReader reader, TypeDefinitionHandle handle, byte rawTypeKind) => FullName(md, handle);

            public string GetTypeFromReference(MetadataReader reader, TypeReferenceHandle handle, byte rawTypeKind)
            {
                var type = md.GetTypeReference(handle);
                return md.GetString(type.Namespace) + "." + md.GetString(type.Name);
            }

            public string GetGenericInstantiation(string genericType, ImmutableArray<string> typeArguments) => genericType + "<" + string.Join(",", typeArguments) + ">";
            public string GetPrimitiveType(PrimitiveTypeCode typeCode) => typeCode.ToString();
            public string GetSZArrayType(string elementType) => elementType + "[]";
            public string GetArrayType(string elementType, ArrayShape shape) => elementType + "[,]";
            public string GetByReferenceType(string elementType) => elementType + "&";
            public string GetPointerType(string elementType) => elementType + "*";
            public string GetPinnedType(string elementType) => elementType;
            /// <summary>
            /// No generic context is passed, so generic parameters are written by position: !!n for
            /// a method's and !n for a type's.
            /// </summary>
            public string GetGenericMethodParameter(object genericContext, int index) => "!!" + index;
            public string GetGenericTypeParameter(object genericContext, int index) => "!" + index;
            public string GetModifiedType(string modifier, string unmodifiedType, bool isRequired) => unmodifiedType;
            public string GetFunctionPointerType(MethodSignature<string> signature) => "method";
            /// <summary>
            /// A type specification, such as a generic instance, is decoded recursively with this
            /// same provider.
            /// </summary>
            public string GetTypeFromSpecification(MetadataReader reader, object genericContext, TypeSpecificationHandle handle, byte rawTypeKind) => md.GetTypeSpecification(handle).DecodeSignature(this, genericContext);
        }
    }
}
