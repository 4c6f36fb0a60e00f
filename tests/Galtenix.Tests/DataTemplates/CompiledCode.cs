using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;

namespace Galtenix.Tests.DataTemplates
{
    /// <summary>
    /// What WPF-bound code hands on, read from its IL (Mono can't load those types), and the tree's XAML beside it.
    /// </summary>
    internal static class CompiledCode
    {
        /// <summary>
        /// The strings the type's methods (all of them when methodName is null) load by ldstr, where take accepts the
        /// ldstr's offset in the method's IL.
        /// </summary>
        public static List<string> Strings(string assemblyName, string typeName, string methodName, Func<MetadataReader, byte[], int, bool> take)
        {
            var strings = new List<string>();
            Scan(assemblyName, typeName, methodName, (metadata, il, i) =>
            {
                // ldstr (0x72) takes a user-string token (table 0x70).
                if (il[i] == 0x72 && il[i + 4] == 0x70 && take(metadata, il, i))
                {
                    strings.Add(metadata.GetUserString(MetadataTokens.UserStringHandle(BitConverter.ToInt32(il, i + 1) & 0xFFFFFF)));
                }
            });
            return strings;
        }

        /// <summary>
        /// Hands each offset of the IL of the type's methods (all of them when methodName is null) to visit, with the
        /// assembly's metadata and the method's IL; offsets run up to the last that leaves room for a 4-byte token.
        /// </summary>
        public static void Scan(string assemblyName, string typeName, string methodName, Action<MetadataReader, byte[], int> visit)
        {
            using (var pe = new PEReader(File.OpenRead(Assembly.Load(assemblyName).Location)))
            {
                var metadata = pe.GetMetadataReader();
                var type = metadata.TypeDefinitions.Select(metadata.GetTypeDefinition)
                    .Single(t => metadata.GetString(t.Namespace) + "." + metadata.GetString(t.Name) == typeName);
                foreach (var method in type.GetMethods().Select(metadata.GetMethodDefinition)
                    .Where(m => m.RelativeVirtualAddress != 0 && (methodName == null || metadata.GetString(m.Name) == methodName)))
                {
                    var il = pe.GetMethodBody(method.RelativeVirtualAddress).GetILBytes();
                    for (var i = 0; i + 4 < il.Length; i++)
                    {
                        visit(metadata, il, i);
                    }
                }
            }
        }

        /// <summary>
        /// "Type.Method" of the call (0x28) or callvirt (0x6F) at the offset; null where there is none, or where the
        /// bytes there hold no method token of the assembly's tables.
        /// </summary>
        public static string CalledName(MetadataReader metadata, byte[] il, int offset)
        {
            if (offset + 4 >= il.Length || (il[offset] != 0x28 && il[offset] != 0x6F))
            {
                return null;
            }

            // A call takes a method definition (table 0x06), member reference (0x0A) or method specification (0x2B).
            var row = BitConverter.ToInt32(il, offset + 1) & 0xFFFFFF;
            var table = il[offset + 4] == 0x06 ? TableIndex.MethodDef : il[offset + 4] == 0x0A ? TableIndex.MemberRef : TableIndex.MethodSpec;
            if (il[offset + 4] != (byte)table || row == 0 || row > metadata.GetTableRowCount(table))
            {
                return null;
            }

            var handle = MetadataTokens.EntityHandle(BitConverter.ToInt32(il, offset + 1));
            switch (handle.Kind)
            {
                case HandleKind.MethodDefinition:
                    var method = metadata.GetMethodDefinition((MethodDefinitionHandle)handle);
                    return metadata.GetString(metadata.GetTypeDefinition(method.GetDeclaringType()).Name) + "." + metadata.GetString(method.Name);
                case HandleKind.MemberReference:
                    return "." + metadata.GetString(metadata.GetMemberReference((MemberReferenceHandle)handle).Name);
                default:
                    return string.Empty;
            }
        }

        /// <summary>The methods (as CalledName names them) a method calls, in IL order.</summary>
        public static List<string> Calls(string assemblyName, string typeName, string methodName)
        {
            var calls = new List<string>();
            Scan(assemblyName, typeName, methodName, (metadata, il, i) => calls.Add(CalledName(metadata, il, i)));
            return calls;
        }

        /// <summary>The types (short names) whose constructors a method calls by newobj (0x73), in IL order.</summary>
        public static List<string> Constructed(string assemblyName, string typeName, string methodName)
        {
            var found = new List<string>();
            Scan(assemblyName, typeName, methodName, (md, il, i) =>
            {
                var row = BitConverter.ToInt32(il, i + 1) & 0xFFFFFF;
                if (il[i] == 0x73 && il[i + 4] == 0x06 && row > 0 && row <= md.GetTableRowCount(TableIndex.MethodDef))
                {
                    found.Add(md.GetString(md.GetTypeDefinition(md.GetMethodDefinition(MetadataTokens.MethodDefinitionHandle(row)).GetDeclaringType()).Name));
                }
                else if (il[i] == 0x73 && il[i + 4] == 0x0A && row > 0 && row <= md.GetTableRowCount(TableIndex.MemberRef))
                {
                    var parent = md.GetMemberReference(MetadataTokens.MemberReferenceHandle(row)).Parent;
                    if (parent.Kind == HandleKind.TypeReference)
                    {
                        found.Add(md.GetString(md.GetTypeReference((TypeReferenceHandle)parent).Name));
                    }
                }
            });
            return found;
        }

        public static string RepositoryRoot()
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                if (Directory.Exists(Path.Combine(dir.FullName, "041_FrontendWPF")))
                {
                    return dir.FullName;
                }
            }

            throw new DirectoryNotFoundException("041_FrontendWPF not found above " + AppDomain.CurrentDomain.BaseDirectory);
        }
    }
}
