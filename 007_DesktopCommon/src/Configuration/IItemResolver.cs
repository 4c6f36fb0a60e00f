/*
 * Maps DbParametricItem instances to TItem, returning all of them, those matching a predicate, or
 * one. TItem is covariant.
 */
namespace Desktop.Common.Configuration
{
	using System;
	using System.Collections.Generic;
	using Infrastructure.ORM;

	public interface IItemResolver<out TItem, TItemType> where TItemType : DbParametricItem
	{
		IEnumerable<TItem> Get();
		IEnumerable<TItem> Get(Func<TItemType, bool> func);
		TItem Get(TItemType item);
	}
}
