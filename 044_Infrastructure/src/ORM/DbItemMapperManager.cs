/*
 * Finds every concrete subclass of DbItemMapper<T>, maps each item type T to its mapper type, and
 * hands out mapper instances by item type. Discovery runs through GetTypes, which asks a type
 * discoverer taken from the DI container or, failing that, built over loaded assemblies that pass
 * a name filter. Both the type dictionary and the instance holder are lazy, so the first
 * GetInstance call triggers discovery. Replacing GetTypes only has an effect before that first
 * evaluation.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using Infrastructure.DI;
using Infrastructure.Framework.Execution;
using Infrastructure.TypeDiscovery;

namespace Infrastructure.ORM
{
	public static class DbItemMapperManager
	{
		/// <summary>
		/// PublicationOnly lets racing threads each run the factory; the first result to publish
		/// wins, so GetTypes may run more than once.
		/// </summary>
		private static readonly Lazy<DbItemMapperManagerInstance> MapperManagerInstance;
		private static readonly Lazy<Dictionary<Type, Type>> MapperTypes;
		private static ITypeDiscoverer typeDiscoverer;

		static DbItemMapperManager()
		{
			GetTypes = () => GetTypeDiscoverer().FindMultiple(typeof(DbItemMapper<>))
				.Where(t => !t.IsAbstract)
				.ToArray();

			MapperTypes = new Lazy<Dictionary<Type, Type>>(() => PopulateMapperTypes(GetTypes()), LazyThreadSafetyMode.PublicationOnly);
			MapperManagerInstance = new Lazy<DbItemMapperManagerInstance>(() => new DbItemMapperManagerInstance(MapperTypes.Value), LazyThreadSafetyMode.PublicationOnly);
		}

		/// <summary>
		/// Settable so callers can supply their own candidate types.
		/// </summary>
		public static Func<IEnumerable<Type>> GetTypes { get; set; }

		public static void ForceInitMapperTypes()
		{
			// Forces discovery and dictionary building now rather than on the first mapper lookup;
			// GC.KeepAlive only consumes the value.
			GC.KeepAlive(MapperTypes.Value);
		}

		public static IDbItemMapper<TDbItem> GetInstance<TDbItem>() where TDbItem : DbParametricItem
		{
			return GetInstance<TDbItem>(true);
		}

		public static IDbItemMapper GetInstance(Type forType)
		{
			return GetInstance(forType, true);
		}

		/// <summary>
		/// Bypasses the shared cache, so every call constructs a fresh mapper.
		/// </summary>
		internal static IDbItemMapper<TDbItem> CreateNewInstance<TDbItem>() where TDbItem : DbParametricItem
		{
			return GetInstance<TDbItem>(false);
		}

		private static IDbItemMapper<TDbItem> GetInstance<TDbItem>(bool canUseCached) where TDbItem : DbParametricItem
		{
			// The cast throws InvalidCastException if the registered mapper does not implement
			// IDbItemMapper<TDbItem>.
			return (IDbItemMapper<TDbItem>)GetInstance(typeof(TDbItem), canUseCached);
		}

		private static IDbItemMapper GetInstance(Type forType, bool canUseCached)
		{
			return MapperManagerInstance.Value.GetInstance(forType, canUseCached);
		}

		private static ITypeDiscoverer BuildTestTypeDiscoverer()
		{
			var assemblyProvider = new TestDbItemMapperAssemblyProvider();
			return new TypeDiscoverer(new Assemblies(assemblyProvider), new TypeFinder(), assemblyProvider.ContractToImplementorsMap);
		}

		/// <summary>
		/// Walks up the base-type chain. For FooMapper : BaseMapper&lt;Foo&gt;, where
		/// BaseMapper&lt;T&gt; : DbItemMapper&lt;T&gt;, the loop first checks FooMapper, then
		/// BaseMapper&lt;&gt;, then DbItemMapper&lt;&gt;, which matches, giving closingTypes [Foo].
		/// Reaching object returns false with an empty array.
		/// </summary>
		private static bool IsSubclassOfRawGenericWithClosingTypes(Type generic, Type toCheck, out Type[] closingTypes)
		{
			while (toCheck != null && toCheck != typeof(object))
			{
				var cur = toCheck.IsGenericType ? toCheck.GetGenericTypeDefinition() : toCheck;
				if (generic == cur)
				{
					Type ofType = toCheck;
					closingTypes = ofType.GetGenericArguments();
					return true;
				}

				// ReSharper disable once PossibleNullReferenceException
				toCheck = toCheck.BaseType;
			}
			closingTypes = new Type[0];
			return false;
		}

		private static Dictionary<Type, Type> PopulateMapperTypes(IEnumerable<Type> types)
		{
			var dictionary = new Dictionary<Type, Type>();

			foreach (Type type in types)
			{
				Type[] closingTypes;
				// The abstract check is repeated here because a replacement GetTypes need not
				// filter.
				if (IsSubclassOfRawGenericWithClosingTypes(typeof(DbItemMapper<>), type, out closingTypes) && !type.IsAbstract)
				{
					// Dictionary.Add throws ArgumentException if two concrete mappers close over
					// the same item type.
					dictionary.Add(closingTypes.First(), type);
				}
			}

			return dictionary;
		}

		/// <summary>
		/// Resolution order is the cached field first, then the container, then the
		/// assembly-scanning fallback.
		/// </summary>
		private static ITypeDiscoverer GetTypeDiscoverer()
		{
			if (typeDiscoverer != null)
			{
				return typeDiscoverer;
			}

			if (Container.Instance != null)
			{
				typeDiscoverer = Container.BypassIoC().Get<ITypeDiscoverer>();
			}

			// The fallback is used both when no container exists and when the container yields
			// null.
			return typeDiscoverer ?? (typeDiscoverer = BuildTestTypeDiscoverer());
		}

		private class DbItemMapperManagerInstance
		{
			private readonly IDictionary<Type, Type> instanceMapperTypes;
			/// <summary>
			/// Each Lazy uses the default thread-safe mode, so a shared mapper is constructed at
			/// most once.
			/// </summary>
			private readonly ConcurrentDictionary<Type, Lazy<IDbItemMapper>> mappers = new ConcurrentDictionary<Type, Lazy<IDbItemMapper>>();

			public DbItemMapperManagerInstance(IDictionary<Type, Type> mapperTypes)
			{
				instanceMapperTypes = mapperTypes;
				foreach (KeyValuePair<Type, Type> kvp in instanceMapperTypes)
				{
					// Every known item type gets its Lazy up front, so cached lookups never add
					// entries; the mapper itself is built on first Value.
					mappers.TryAdd(kvp.Key, CreateMapper(kvp.Value));
				}
			}

			public IDbItemMapper GetInstance(Type forType, bool canUseCached)
			{
				// if we can use cached version, and it's there, return it.
				Lazy<IDbItemMapper> lazy;
				if (canUseCached && mappers.TryGetValue(forType, out lazy))
				{
					return lazy.Value;
				}

				// not cached - create new instance of mapper (for type forType)	
				Type mapperForType;
				// An unknown item type throws whether or not the cache was allowed.
				if (!instanceMapperTypes.TryGetValue(forType, out mapperForType))
				{
					throw new OrmException($"Unable to locate DbItemMapper for type: {forType}. Is white list OK?");
				}
				return CreateInstanceOf(mapperForType);
			}

			private static IDbItemMapper CreateInstanceOf(Type mapperForType)
			{
				// ReSharper disable once AssignNullToNotNullAttribute
				return (IDbItemMapper)Activator.CreateInstance(mapperForType);
			}

			private static Lazy<IDbItemMapper> CreateMapper(Type mapperForType)
			{
				// ReSharper disable once ConvertClosureToMethodGroup
				return new Lazy<IDbItemMapper>(() => CreateInstanceOf(mapperForType));
			}
		}

		#region Hacky Test Helpers

		/// <summary>
		/// Supplies the fallback discoverer with already-loaded assemblies whose names pass the
		/// filter.
		/// </summary>
		private class TestDbItemMapperAssemblyProvider : IAssemblyProvider
		{
			private readonly IAssemblyUtility assemblyUtility = new AssemblyUtility();
			private readonly IAssemblyFilters assemblyFilters = new TestWhitelistAssemblyFilter();

			public IEnumerable<Assembly> GetAll()
			{
				// Scans only while the collection is empty, so if nothing matched, every call
				// rescans.
				if (assemblies.Count == 0)
				{
					Populate();
				}
				return assemblies;
			}

			private void Populate()
			{
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => assemblyFilters.ShouldInclude(a.FullName)))
				{
					AddAssembly(assembly);
				}
			}

			private void AddAssembly(Assembly assembly)
			{
				// The lock object is static, so it is shared by all provider instances.
				lock (LockObject)
				{
					if (assemblies.Contains(assembly, comparer) || assemblyUtility.IsAssemblyDynamic(assembly))
					{
						return;
					}

					assemblies.Add(assembly);
					// Feeding the types lets the discoverer answer FindMultiple from this map.
					ContractToImplementorsMap.Feed(assembly.GetTypes());
				}
			}

			private static readonly object LockObject = new object();
			private readonly ObservableCollection<Assembly> assemblies = new ObservableCollection<Assembly>();
			private readonly AssemblyComparer comparer = new AssemblyComparer();
			public ContractToImplementorsMap ContractToImplementorsMap { get; } = new ContractToImplementorsMap();
		}

		private class TestWhitelistAssemblyFilter : IAssemblyFilters
		{
			// ReSharper disable StringLiteralTypo
			private static readonly string[] AssemblyWhitelist =
			{
				"CsLibrary", "CsClassesTests", "SYVARO", "Domain", "Infrastructure.Tests", "Desktop.Common", "Integration.Concepts", "Desktop.Reports"
			};
			// ReSharper restore StringLiteralTypo

			public bool ShouldInclude(string filename)
			{
				// This is an ordinal prefix match on the full assembly name, so a listed entry
				// also admits any name that begins with it.
				return AssemblyWhitelist.Any(dll => filename.StartsWith(dll, StringComparison.Ordinal));
			}
		}

		#endregion
	}
}
