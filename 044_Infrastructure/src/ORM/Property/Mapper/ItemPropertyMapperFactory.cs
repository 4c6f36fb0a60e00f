/*
 * Process-wide registry that maps each DbParametricItem type to its property mapper. Add stores
 * the init function in mapperFuncs and a Lazy wrapping that function in mapperCache, so a mapper
 * is only built on its first Get. ClearCache rebuilds every Lazy from the stored functions, which
 * forces every mapper to be built again on its next Get. The constructor is private, so instances
 * are made only through CreateNew or the lazily created Instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Infrastructure.ORM.Property.Mapper
{
	public class ItemPropertyMapperFactory : IItemPropertyMapperFactory
	{
		/// <summary>
		/// Init functions, kept so that ClearCache can make fresh Lazy entries. Entries are never
		/// removed.
		/// </summary>
		private readonly Dictionary<Type, Func<IItemPropertyMapper>> mapperFuncs = new Dictionary<Type, Func<IItemPropertyMapper>>();


		[EditorBrowsable( EditorBrowsableState.Never )]
		public static IItemPropertyMapperFactory CreateNew()
		{
			return new ItemPropertyMapperFactory();
		}

		private static readonly Lazy<IItemPropertyMapperFactory> INSTANCE = new Lazy<IItemPropertyMapperFactory>( CreateNew );

		/// <summary>
		/// The factory the whole program shares (the mappers are registered on it at start); 040's
		/// LegacyItemPropertyMapperFactory names the same instance.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public static IItemPropertyMapperFactory Instance => INSTANCE.Value;

		[EditorBrowsable( EditorBrowsableState.Never )]
		public static IItemPropertyMapper<TItem> Create<TItem>() where TItem : DbParametricItem
		{
			return Instance.Get<TItem>();
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public static IItemPropertyMapper Create( Type type )
		{
			return Instance.Get( type );
		}

		public static void ResetCache()
		{
			Instance.ClearCache();
		}

		private ItemPropertyMapperFactory()
		{
		}

		public IItemPropertyMapper Get( Type type )
		{
			Lazy<IItemPropertyMapper> func;
			mapperCache.TryGetValue( type, out func );
			// A type that was never registered throws OrmException.
			if ( func == null )
			{
				throw new OrmException( "No registered property mapper type for type: " + type.Name );
			}
			try
			{
				return func.Value;
			}
			catch ( Exception exp )
			{
				// A Lazy built from a function caches the exception its function throws. Without a
				// reset, each later Get for this type would throw again. Clearing the cache lets
				// the next call retry, but it also discards every other built mapper.
				ClearCache();
				throw new OrmException( "Unable to get property mapper type for type: " + type.Name, exp );
			}
		}

		public void Add<TDbItem>( Func<ItemPropertyMapper<TDbItem>> initMapperFunc ) where TDbItem : DbParametricItem, new()
		{
			// Dictionary.Add throws if the type is already registered. Use AddIfNotExists when a
			// second registration is possible.
			mapperFuncs.Add( typeof( TDbItem ), initMapperFunc );
			mapperCache.Add( typeof( TDbItem ), new Lazy<IItemPropertyMapper>( initMapperFunc ) );
		}



		public void ClearCache()
		{
			var newMapperCache = new Dictionary<Type, Lazy<IItemPropertyMapper>>();

			foreach ( var mapperFunc in mapperFuncs )
			{
				newMapperCache.Add( mapperFunc.Key, new Lazy<IItemPropertyMapper>( mapperFunc.Value ) );
			}

			// The cache is replaced by a new dictionary instead of being cleared in place.
			mapperCache = newMapperCache;
		}

		/// <summary>
		/// Registers the mapper only when no mapper is registered for the type yet.
		///  <seealso cref="Add{TDbItem}"/>
		/// </summary>
		/// <typeparam name="TDbItem"></typeparam>
		/// <param name="initMapperFunc"></param>
		public void AddIfNotExists<TDbItem>( Func<ItemPropertyMapper<TDbItem>> initMapperFunc ) where TDbItem : DbParametricItem, new()
		{
			if ( !mapperFuncs.ContainsKey( typeof( TDbItem ) ) )
			{
				Add( initMapperFunc );
			}
		}



		private Dictionary<Type, Lazy<IItemPropertyMapper>> mapperCache = new Dictionary<Type, Lazy<IItemPropertyMapper>>();
	}
}
