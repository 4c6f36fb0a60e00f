using System;
using System.Linq.Expressions;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM.Read
{
    /// <summary>
    /// Starts a sort order: the first rule, by a mapped property or an attribute definition.
    /// </summary>
    public interface IOrderByCollectionBuilder<TDbItem> where TDbItem : DbParametricItem
    {
        IOrderByCollectionBuilderThenBy<TDbItem> OrderBy<TProperty>(Expression<Func<TDbItem, TProperty>> includeProperty);

        IOrderByCollectionBuilderThenBy<TDbItem> OrderByDescending<TProperty>(Expression<Func<TDbItem, TProperty>> includeProperty);

        IOrderByCollectionBuilderThenBy<TDbItem> OrderBy(IAttributeDefinition definition);

        IOrderByCollectionBuilderThenBy<TDbItem> OrderByDescending(IAttributeDefinition definition);

        OrderByCollection Build();
    }

    /// <summary>
    /// The further rules of a sort order, applied when the earlier ones tie.
    /// </summary>
    public interface IOrderByCollectionBuilderThenBy<TDbItem> where TDbItem : DbParametricItem
    {
        IOrderByCollectionBuilderThenBy<TDbItem> ThenBy<TProperty>(Expression<Func<TDbItem, TProperty>> includeProperty);

        IOrderByCollectionBuilderThenBy<TDbItem> ThenByDescending<TProperty>(Expression<Func<TDbItem, TProperty>> includeProperty);

        IOrderByCollectionBuilderThenBy<TDbItem> ThenBy(IAttributeDefinition definition);

        IOrderByCollectionBuilderThenBy<TDbItem> ThenByDescending(IAttributeDefinition definition);
    }

    /// <summary>
    /// Sort rules with the direction given as a value.
    /// </summary>
    public interface IOrderByCollectionBuilderFluent<TDbItem> where TDbItem : DbParametricItem
    {
        IOrderByCollectionBuilderThenBy<TDbItem> OrderBy<TProperty>(Expression<Func<TDbItem, TProperty>> includeProperty, OrderByDirection direction);

        IOrderByCollectionBuilderThenBy<TDbItem> OrderBy(IAttributeDefinition definition, OrderByDirection direction);

        IOrderByCollectionBuilderThenBy<TDbItem> ThenBy<TProperty>(Expression<Func<TDbItem, TProperty>> includeProperty, OrderByDirection direction);

        IOrderByCollectionBuilderThenBy<TDbItem> ThenBy(IAttributeDefinition definition, OrderByDirection direction);
    }

    /// <summary>
    /// A read step that can take a sort order and hands back the same kind of step.
    /// </summary>
    public interface IItemBuilderFluentWithSort<out TBuilderResult, TDbItem> : IItemBuilderFluent<TDbItem>
        where TBuilderResult : IItemBuilderFluent<TDbItem>
        where TDbItem : DbParametricItem
    {
        TBuilderResult SortBy(OrderByCollection orderByCollection);
    }
}
