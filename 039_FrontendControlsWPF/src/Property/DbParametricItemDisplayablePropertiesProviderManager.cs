/*
 * Finds, for an item type, the subclass of DbParametricItemDisplayablePropertiesProvider whose
 * direct base type is closed over that item type. It does this by scanning the loaded assemblies
 * whose full names contain a whitelisted fragment. Found provider types are cached per item type
 * under a lock. GetFor resolves the provider type through the DI container and loads the item into
 * it, unless the item already implements IDisplayablePropertiesProvider itself. The single
 * instance is created lazily on first access to Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Frontend.Infrastructure.DI;

namespace Frontend.Controls.WPF.Property
{
    public class DbParametricItemDisplayablePropertiesProviderManager : IDisplayablePropertiesProviderFactory
    {
        private static readonly Lazy<DbParametricItemDisplayablePropertiesProviderManager> LazyInstance = new Lazy<DbParametricItemDisplayablePropertiesProviderManager>(() => new DbParametricItemDisplayablePropertiesProviderManager());

        /// <summary>
        /// Maps item type to provider type. Misses are not stored, so a type without a provider is
        /// rescanned on every lookup.
        /// </summary>
        private readonly Dictionary<Type, Type> cachedTypes = new Dictionary<Type, Type>();
        private readonly object lockObject = new object();

        /// <summary>
        /// Each fragment is matched as a substring of an assembly's full name, so it also matches
        /// any longer name that contains it.
        /// </summary>
        private readonly string[] assemblyWhitelist = new[]
        {
            "CsLibrary",
            "Desktop.Common",
            "Desktop.Articles",
            "Desktop.Documents",
            "Desktop.Rooms",
            "Desktop.Systems",
            "Domain",
            "Domain.Services",
            "galteNix.Client",
            "Frontend.Controls.WPF",
            "Frontend.WPF",
            "Infrastructure",
            "Integration.Concepts",
            "Integration.IFC",
            "SYVARO"
        };

        /// <summary>
        /// Private, so Instance is the only way to obtain the manager.
        /// </summary>
        private DbParametricItemDisplayablePropertiesProviderManager()
        {
        }

        public static IDisplayablePropertiesProviderFactory Instance
        {
            get { return LazyInstance.Value; }
        }

        public bool CanProvideFor(Type type)
        {
            return this.TryGetTypeFor(type) != null;
        }

        public IDisplayablePropertiesProvider GetFor(object item)
        {
            // An item that is its own provider is returned as is and is not loaded.
            if (item.GetType().GetInterfaces().Contains(typeof(IDisplayablePropertiesProvider)))
            {
                return (IDisplayablePropertiesProvider)item;
            }

            var providerType = this.TryGetTypeFor(item.GetType());
            if (providerType == null)
            {
                throw new ApplicationException("Unable to locate ParametricItemDisplayablePropertiesProvider for type: " + item.GetType().Name + ". Is white list OK?");
            }

            // The container creates the provider, so its constructor dependencies, such as the SQL
            // executer, come from there. Load must follow before the provider is used.
            var provider = (IDisplayablePropertiesProvider)Container.Instance.Get(providerType);
            provider.Load(item);
            return provider;
        }

        private Type TryGetTypeFor(Type key)
        {
            // The lock covers both the cache check and the scan, so concurrent callers wait rather
            // than scanning at the same time.
            lock (this.lockObject)
            {
                if (this.cachedTypes.ContainsKey(key))
                {
                    return this.cachedTypes[key];
                }

                Type foundType = null;
                Assembly[] suspects;
                try
                {
                    suspects = AppDomain.CurrentDomain.GetAssemblies();
                }
                catch (ReflectionTypeLoadException e)
                {
                    var loaderExceptions = e.LoaderExceptions;
                    throw new ApplicationException("Unable to get assemblies for ParametricItemDisplayablePropertiesProvider. Loader Exceptions: " + string.Join(Environment.NewLine, loaderExceptions.Select(exception => exception.ToString())), e);
                }

                // Stops at the first assembly, in GetAssemblies order, that holds a match.
                foreach (var suspect in suspects)
                {
                    foundType = FindTypeInAssembly(suspect, key);
                    if (foundType != null)
                    {
                        break;
                    }
                }

                if (foundType != null && !this.cachedTypes.ContainsKey(key))
                {
                    this.cachedTypes.Add(key, foundType);
                }

                return foundType;
            }
        }

        private Type FindTypeInAssembly(Assembly assembly, Type type)
        {
            try
            {
                // Assemblies outside the whitelist are skipped before GetTypes is called on them.
                if (!this.assemblyWhitelist.Any(lookInAssembly => assembly.FullName.Contains(lookInAssembly)))
                {
                    return null;
                }

                // The raw-generic check walks the whole base chain, but the item type is compared
                // only against the first generic argument of the direct base type.
                return assembly
                    .GetTypes()
                    .Where(t => t.BaseType != null && t.BaseType.IsGenericType)
                    .FirstOrDefault(t => IsSubclassOfRawGeneric(typeof(DbParametricItemDisplayablePropertiesProvider<>), t) && t.BaseType.GetGenericArguments()[0] == type);
            }
            catch (ReflectionTypeLoadException)
            {
                // An assembly whose types cannot all be loaded is treated as holding no provider.
                return null;
            }
        }

        private bool IsSubclassOfRawGeneric(Type generic, Type toCheck)
        {
            // Walks up the base chain, comparing open generic definitions. For example, a class
            // deriving from DbParametricItemDisplayablePropertiesProvider<Room> has a base that
            // reduces to DbParametricItemDisplayablePropertiesProvider<> and therefore matches.
            while (toCheck != null && toCheck != typeof(object))
            {
                var cur = toCheck.IsGenericType ? toCheck.GetGenericTypeDefinition() : toCheck;
                if (generic == cur)
                {
                    return true;
                }

                toCheck = toCheck.BaseType;
            }

            return false;
        }
    }
}
