namespace Infrastructure.Framework.Configuration.Assemblies
{
    /// <summary>
    /// Configures which assemblies are discovered: the rule set on it (e.g. Include) decides by the
    /// assembly's name; with no rule, every assembly is included.
    /// </summary>
    public class AssembliesConfigurationBuilder
    {
        public IAssemblyRuleBuilder RuleBuilder { get; private set; }

        public bool ShouldInclude(string assemblyName)
        {
            var predicate = RuleBuilder?.Specification?.Predicate;
            return predicate == null || predicate.Compile()(assemblyName);
        }
    }
}
