using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Infrastructure.TypeDiscovery;

namespace Infrastructure.Framework.Execution
{
    /// <summary>
    /// Hands out the assemblies whose types are discovered, and the map of their types.
    /// </summary>
    public interface IAssemblyProvider
    {
        IEnumerable<Assembly> GetAll();

        ContractToImplementorsMap ContractToImplementorsMap { get; }
    }

    /// <summary>
    /// The assemblies of a provider.
    /// </summary>
    public class Assemblies
    {
        private readonly IAssemblyProvider provider;

        public Assemblies(IAssemblyProvider provider)
        {
            this.provider = provider;
        }

        public IEnumerable<Assembly> GetAll() => provider.GetAll();
    }

    /// <summary>
    /// An assembly file: its name and path.
    /// </summary>
    public class AssemblyInfo
    {
        public AssemblyInfo(string name, string path)
        {
            Name = name;
            Path = path;
        }

        public string Name { get; }

        public string Path { get; }
    }

    public class AssemblyUtility : IAssemblyUtility
    {
        public bool IsAssembly(AssemblyInfo assemblyInfo)
        {
            try
            {
                AssemblyName.GetAssemblyName(assemblyInfo.Path);
                return true;
            }
            catch (BadImageFormatException)
            {
                return false;
            }
            catch (FileLoadException)
            {
                return false;
            }
        }

        public bool IsAssemblyDynamic(Assembly assembly) => assembly.IsDynamic;
    }
}
