namespace Infrastructure.Framework.Configuration.Assemblies
{
    /// <summary>
    /// Configures which assemblies are discovered: the rule set on it (e.g. Include) decides by the
    /// assembly's name; with no rule, every assembly is included.
    /// </summary>
    public class AssembliesConfigurationBuilder
    {
        public IAssemblyRuleBuilder RuleBuilder { get; private set; }

        /// <summary>
        /// Includes only the named assemblies ("Domain.dll" or "Domain"; any case).
        /// </summary>
        public IAssemblyRuleBuilder Include(params string[] assemblyNames)
        {
            RuleBuilder = new IncludeRule(assemblyNames);
            return RuleBuilder;
        }

        public bool ShouldInclude(string assemblyName)
        {
            var predicate = RuleBuilder?.Specification?.Predicate;
            return predicate == null || predicate.Compile()(assemblyName);
        }
    }

    internal class IncludeRule : Specification.Specification<string>, IAssemblyRuleBuilder
    {
        public IncludeRule(string[] assemblyNames)
        {
            var names = new System.Collections.Generic.HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
            foreach (var name in assemblyNames)
            {
                names.Add(name);
                names.Add(System.IO.Path.GetFileNameWithoutExtension(name));
            }

            Predicate = assemblyName => names.Contains(assemblyName);
        }

        public Specification.Specification<string> Specification
        {
            get { return this; }
            set { Predicate = value.Predicate; }
        }
    }
}
