/*
 * Contributes assembly rules through the IAssemblyRuleBuilder passed to Specify.
 */
using Infrastructure.Framework.Configuration.Assemblies;

namespace Infrastructure.Framework.Execution
{
    public interface ICanSpecifyAssemblies
    {
        void Specify(IAssemblyRuleBuilder builder);
    }
}
