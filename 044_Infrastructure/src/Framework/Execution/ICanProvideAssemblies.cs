/*
 * Source of assemblies. It lists the available AssemblyInfo entries, returns the Assembly for one
 * through Get, and raises AssemblyAdded with an Assembly argument.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Infrastructure.Framework.Execution
{
    public delegate void AssemblyAdded(Assembly assembly);

    public interface ICanProvideAssemblies
    {
        event AssemblyAdded AssemblyAdded;

        IEnumerable<AssemblyInfo> AvailableAssemblies { get; }

        Assembly Get(AssemblyInfo assemblyInfo);
    }
}
