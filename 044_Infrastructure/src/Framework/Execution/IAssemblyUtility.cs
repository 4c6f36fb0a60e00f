/*
 * Checks whether an AssemblyInfo is an assembly, and whether an Assembly was emitted at runtime
 * (dynamic).
 */
using System.Reflection;

namespace Infrastructure.Framework.Execution
{
    public interface IAssemblyUtility
    {
        bool IsAssembly(AssemblyInfo assemblyInfo);

        bool IsAssemblyDynamic(Assembly assembly);
    }
}
