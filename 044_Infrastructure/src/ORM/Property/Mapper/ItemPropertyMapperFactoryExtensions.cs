/*
 * Casts the untyped mapper from Get to the typed interface, which throws if the registered mapper
 * does not implement it.
 */
using Infrastructure.Extensions;

namespace Infrastructure.ORM.Property.Mapper
{
	public static class ItemPropertyMapperFactoryExtensions
	{
		public static IItemPropertyMapper<TItem> Get<TItem>( this IItemPropertyMapperFactory factory ) where TItem : DbParametricItem
		{
			return (IItemPropertyMapper<TItem>) factory.Get( typeof( TItem ) );
		}
	}
}
