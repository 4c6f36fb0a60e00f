/*
 * Collects the assemblies whose types get discovered, from two sources: those already loaded in
 * the process, and the .dll and .exe files in the application's base folder. AssemblyProvider asks
 * each source, in the order given, for the assemblies it offers. It filters them by name through
 * AssembliesConfigurationBuilder.ShouldInclude and loads each name at most once, caching it across
 * calls. FileSystem is the folder reader the file-based source lists files through.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Infrastructure.Framework.Configuration.Assemblies;
using Infrastructure.TypeDiscovery;

namespace Infrastructure.Framework.Execution
{
    /// <summary>
    /// The assemblies already loaded in the application domain (dynamic ones left out); a newly
    /// loaded one is announced through AssemblyAdded.
    /// </summary>
    public class AppDomainAssemblyProvider : ICanProvideAssemblies
    {
        public AppDomainAssemblyProvider()
        {
            // The handler stays subscribed for the life of the application domain, so it keeps
            // this provider alive. It is raised on whichever thread loads the assembly.
            AppDomain.CurrentDomain.AssemblyLoad += (s, e) =>
            {
                if (!e.LoadedAssembly.IsDynamic)
                {
                    AssemblyAdded?.Invoke(e.LoadedAssembly);
                }
            };
        }

        public event AssemblyAdded AssemblyAdded;

        public IEnumerable<AssemblyInfo> AvailableAssemblies =>
            AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).Select(a => new AssemblyInfo(a.GetName().Name, SafeLocation(a)));

        /// <summary>
        /// Matches the simple name case-sensitively; if two versions share the name, the first
        /// loaded one wins. Returns null when no such assembly is loaded yet.
        /// </summary>
        public Assembly Get(AssemblyInfo assemblyInfo) =>
            AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => !a.IsDynamic && a.GetName().Name == assemblyInfo.Name);

        /// <summary>
        /// Location can throw NotSupportedException, and the empty path returned then makes
        /// AssemblyProvider test only the name.
        /// </summary>
        private static string SafeLocation(Assembly assembly)
        {
            try
            {
                return assembly.Location;
            }
            catch (NotSupportedException)
            {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// The .dll and .exe files of the application's folder, loaded when asked for.
    /// </summary>
    public class FileSystemAssemblyProvider : ICanProvideAssemblies
    {
        private readonly IFileSystem fileSystem;
        private readonly IAssemblyUtility assemblyUtility = new AssemblyUtility();

        public FileSystemAssemblyProvider(IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem;
        }

#pragma warning disable 67 // a folder does not change while the program runs
        public event AssemblyAdded AssemblyAdded;
#pragma warning restore 67

        public IEnumerable<AssemblyInfo> AvailableAssemblies
        {
            get
            {
                var folder = AppDomain.CurrentDomain.BaseDirectory;
                // .dll files come first, and foo.dll and foo.exe give the same name, so
                // AssemblyProvider keeps the .dll. Files that IsAssembly rejects are dropped, and
                // ToList fixes the listing for the caller.
                return fileSystem.GetFilesFrom(folder, "*.dll").Concat(fileSystem.GetFilesFrom(folder, "*.exe"))
                    .Select(f => new AssemblyInfo(Path.GetFileNameWithoutExtension(f.Name), f.FullName))
                    .Where(assemblyUtility.IsAssembly)
                    .ToList();
            }
        }

        /// <summary>
        /// Loads from the file's path when asked for, not when listed.
        /// </summary>
        public Assembly Get(AssemblyInfo assemblyInfo) => Assembly.LoadFrom(assemblyInfo.Path);
    }

    /// <summary>
    /// The files of a folder.
    /// </summary>
    public class FileSystem : IFileSystem
    {
        public IEnumerable<FileInfo> GetFilesFrom(string path, string searchPattern) =>
            Directory.Exists(path) ? new DirectoryInfo(path).GetFiles(searchPattern) : new FileInfo[0];
    }

    /// <summary>
    /// The assemblies whose types are discovered: those the providers offer and the builder's rule
    /// includes, each name once (the first provider that has it wins).
    /// </summary>
    public class AssemblyProvider : IAssemblyProvider
    {
        private readonly IEnumerable<ICanProvideAssemblies> providers;
        private readonly AssembliesConfigurationBuilder configuration;
        /// <summary>
        /// Caches loaded assemblies by simple name, ignoring case, and is shared by all GetAll
        /// calls.
        /// </summary>
        private readonly Dictionary<string, Assembly> loaded = new Dictionary<string, Assembly>(StringComparer.OrdinalIgnoreCase);

        public AssemblyProvider(IEnumerable<ICanProvideAssemblies> providers, AssembliesConfigurationBuilder configuration)
        {
            this.providers = providers.ToList();
            this.configuration = configuration;
        }

        public ContractToImplementorsMap ContractToImplementorsMap { get; } = new ContractToImplementorsMap();

        public IEnumerable<Assembly> GetAll()
        {
            // The lock keeps concurrent calls from loading the same name twice. Each call scans
            // the providers again, so assemblies offered since the last call are added. A name
            // whose provider returned null is not cached and is retried on the next call.
            lock (loaded)
            {
                foreach (var provider in providers)
                {
                    foreach (var info in provider.AvailableAssemblies)
                    {
                        if (loaded.ContainsKey(info.Name) || !Includes(info))
                        {
                            continue;
                        }

                        var assembly = provider.Get(info);
                        if (assembly != null)
                        {
                            loaded[info.Name] = assembly;
                        }
                    }
                }

                // Returns a copy, so callers do not see later additions.
                return loaded.Values.ToList();
            }
        }

        /// <summary>
        /// A name passes either bare or as the file name with extension, so a rule may name Foo or
        /// Foo.dll. An empty path tests only the bare name.
        /// </summary>
        private bool Includes(AssemblyInfo info) =>
            configuration.ShouldInclude(info.Name) || (!string.IsNullOrEmpty(info.Path) && configuration.ShouldInclude(Path.GetFileName(info.Path)));
    }
}
