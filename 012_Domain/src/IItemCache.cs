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
		WeakEvent<Type> ItemCacheCleared { get; set; }

		/// <summary>
		/// If cache doesnt have these items it will try to get them and refresh cache
		/// </summary>
		IReadOnlyCollection<T> Items<T>() where T : DbParametricItem, new();

		/// <summary>
		/// Clears the cache for one item type only; Clear empties the whole cache.
		/// </summary>
		bool ClearCache<T>() where T : DbParametricItem, new();
		void Clear();

		/// <summary>
		/// Loads the items of one type now, so later Items calls need not wait.
		/// </summary>
		void Preload<T>() where T : DbParametricItem, new();
	}
}
