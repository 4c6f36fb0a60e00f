using System;
using System.Collections.Generic;
using Infrastructure.Notification;
using Infrastructure.ORM;

namespace Domain.Services
{
	public interface IItemCache
	{
		/// <summary>
		/// Raised with the item type whose cache entries were cleared.
		/// </summary>
		WeakEvent<Type> ItemsCacheCleared { get; set; }

		/// <summary>
		/// If cache doesnt have these items it will try to get them and refresh cache
		/// </summary>
		IList<T> Items<T>() where T : DbParametricItem, new();

		/// <summary>
		/// Clears the cache for one item type only; Clear empties the whole cache.
		/// </summary>
		void ClearCache<T>() where T : DbParametricItem, new();
		void Clear();
	}
}
