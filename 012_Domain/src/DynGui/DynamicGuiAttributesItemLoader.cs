using System.Linq.Expressions;
using Infrastructure.ORM;
using System;

namespace Domain.DynGui
{
    /// <summary>
    /// The Loader to provide Dynamic Gui Attributes support for a specific type of item.
    /// It handles the loading and cloning operations.
    /// </summary>
    /// <typeparam name="TItem">The item type</typeparam>
    /// <typeparam name="TDynData">The dynamic data type</typeparam>
	public abstract class DynamicGuiAttributesItemLoader<TItem, TDynData>
		: DynamicGuiAttributesItemLoader<TItem, TDynData, int>
		where TItem : DbParametricItem
		where TDynData : DynGuiData, new()
	{
		protected DynamicGuiAttributesItemLoader(IDbItemBuilderFactory builderFactory, Func<TItem, int> itemsKeySelector, Expression<Func<TDynData, int>> dynDataTItemKeySelector)
			: base(builderFactory, itemsKeySelector, dynDataTItemKeySelector)
		{
		}

		protected DynamicGuiAttributesItemLoader(IDbItemBuilderFactory builderFactory, Func<TItem, int> itemsKeySelector, Expression<Func<TDynData, TItem>> dynDataTItemSelector)
			: base(builderFactory, itemsKeySelector, dynDataTItemSelector)
		{
		}
	}
}
