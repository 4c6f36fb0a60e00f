/*
 * Declares a cache operation that clears one parametric item and returns a bool.
 */
using Infrastructure.ORM;

namespace Domain
{
	public interface INotThreadSafeItemCache
	{
		bool ClearItem<T>(T item) where T : DbParametricItem, new();
	}
}
