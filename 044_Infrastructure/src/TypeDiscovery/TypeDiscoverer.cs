/*
 * Answers implementor queries from a shared map that it fills lazily: each query first feeds every
 * assembly whose full name has not been seen yet, then asks the finder. Assemblies that appear in
 * the provided set after construction are therefore picked up by the next query, and none is
 * scanned twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Infrastructure.Framework.Execution;

namespace Infrastructure.TypeDiscovery
{
    /// <summary>
    /// Finds the classes of the provided assemblies that implement or derive from a type.
    /// </summary>
    public class TypeDiscoverer : ITypeDiscoverer
    {
        private readonly Assemblies assemblies;
        private readonly TypeFinder typeFinder;
        private readonly ContractToImplementorsMap map;
        private readonly HashSet<string> fed = new HashSet<string>();

        public TypeDiscoverer(Assemblies assemblies, TypeFinder typeFinder, ContractToImplementorsMap map)
        {
            this.assemblies = assemblies;
            this.typeFinder = typeFinder;
            this.map = map;
        }

        public IEnumerable<Type> FindMultiple<T>() => FindMultiple(typeof(T));

        public IEnumerable<Type> FindMultiple(Type type)
        {
            FeedNewAssemblies();
            return typeFinder.FindMultiple(type, map);
        }

        public Type FindSingle(Type type)
        {
            FeedNewAssemblies();
            return typeFinder.FindSingle(type, map);
        }

        private void FeedNewAssemblies()
        {
            lock (fed)
            {
                // fed.Add returns true only for a new name, so each assembly passes the filter
                // once; the name is recorded before its types are fed, so an assembly whose Feed
                // throws is not tried again.
                foreach (var assembly in assemblies.GetAll().Where(a => fed.Add(a.FullName)))
                {
                    map.Feed(TypesOf(assembly));
                }
            }
        }

        internal static IEnumerable<Type> TypesOf(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // When some types fail to load, the loaded ones are still returned and the failed
                // slots, which are null, are dropped.
                return e.Types.Where(t => t != null);
            }
        }
    }
}
