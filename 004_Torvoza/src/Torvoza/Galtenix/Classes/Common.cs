/*
 * Lets assembly configuration be limited to a named set of DLLs. The Include extension builds an
 * Include rule, stores it in the builder's RuleBuilder property through reflection and returns it.
 * The rule's specification accepts an assembly name with or without its .dll extension.
 */
namespace Torvoza.Galtenix.Classes
{
    using Infrastructure.Framework.Configuration.Assemblies;
    using Infrastructure.Framework.Specification;

    using System;
    using System.IO;
    using System.Linq;

    public static class AssembliesConfigurationBuilderExtensions
    {
        public static Include Include(this AssembliesConfigurationBuilder builder, params string[] includedAssemblies)
        {
            var ruleBuilder = new Include(includedAssemblies);
            typeof(AssembliesConfigurationBuilder).GetProperty("RuleBuilder").SetValue(builder, ruleBuilder, null);
            return ruleBuilder;
        }
    }

    public class Include : IAssemblyRuleBuilder
    {
        public Include(params string[] assemblyNames)
        {
            Specification = new AssemblyNameEquals(assemblyNames);
        }

        public Specification<string> Specification { get; set; }
    }

    public class AssemblyNameEquals : Specification<string>
    {
        public AssemblyNameEquals(string[] names)
        {
            // The ending check is case-sensitive, so 'Foo.DLL' is rejected along with 'Foo'.
            var assembliesWithoutExtension = names.Where(n => !n.EndsWith(".dll")).ToList();
            if (assembliesWithoutExtension.Any())
            {
                throw new ArgumentException(
                    string.Format(
                        "All assemblies should be specified with dll extension: {0}",
                        string.Join(", ", assembliesWithoutExtension)));
            }

            // For ['Foo.dll'] the candidates become 'Foo.dll' and 'Foo', so the predicate accepts
            // either form; Union drops duplicates.
            var namesToCheck = names.Union(names.Select(n => Path.GetFileNameWithoutExtension(n)));
            Predicate = (a => namesToCheck.Any(n => n == a));
        }
    }
}
