/*
 * Holds a settable specification over strings from which assembly rules are built.
 */
using Infrastructure.Framework.Specification;

namespace Infrastructure.Framework.Configuration.Assemblies
{
    public interface IAssemblyRuleBuilder
    {
        Specification<string> Specification { get; set; }
    }
}
