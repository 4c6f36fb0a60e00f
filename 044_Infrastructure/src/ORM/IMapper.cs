/*
 * Holds the typed mapper and its factory. IDbItemMapper<TDbItem> adds lambda-based lookups for a
 * property's attribute definition, a relation or a relation attribute, each for plain and for
 * Lazy<T> properties. It registers custom attribute handler types and gets their instances through
 * a handler factory. IDbItemMapperFactory returns typed mappers by generic argument and untyped
 * ones by Type.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Internal;
using Infrastructure.ORM.Relations;

namespace Infrastructure.ORM
{
    public interface IDbItemMapper<TDbItem> : IDbItemMapper, IMapperFluent<TDbItem>, IMapperFluent where TDbItem : IParametricItem
    {
        /// <summary>
        /// Has the same parameters as GetProperty in IMapperFluent&lt;TDbItem&gt; but returns
        /// DbAttributeDefinition; calls made through this interface bind to this member.
        /// </summary>
        DbAttributeDefinition GetProperty<TProperty>(Expression<Func<TDbItem, TProperty>> sourcePropertyLambda);

        void AddCustomAttributeHandler<TType>() where TType : IDbItemBuilderCustomAttributeHandler<TDbItem>;

        IEnumerable<IDbItemBuilderCustomAttributeHandler<TDbItem>> GetCustomAttributeHandlers(IDbItemBuilderCustomAttributeHandlerFactory ioc);

        /// <summary>
        /// The Lazy&lt;T&gt; overloads serve properties declared as Lazy&lt;TRelatedItem&gt;, and
        /// the others serve plain related-item properties.
        /// </summary>
        RelatedItemDefinition<TRelatedItem> GetRelation<TRelatedItem>(
            Expression<Func<TDbItem, Lazy<TRelatedItem>>> sourcePropertyLambda) where TRelatedItem : DbParametricItem, new();

        RelatedItemDefinition<TRelatedItem> GetRelation<TRelatedItem>(
            Expression<Func<TDbItem, TRelatedItem>> sourcePropertyLambda) where TRelatedItem : DbParametricItem, new();

        DbRelationAttributeDefinition<TRelatedItem> GetPropertyForRelation<TRelatedItem>(Expression<Func<TDbItem, TRelatedItem>> sourcePropertyLambda) where TRelatedItem : DbParametricItem, new();

        DbRelationAttributeDefinition<TRelatedItem> GetPropertyForRelation<TRelatedItem>(
            Expression<Func<TDbItem, Lazy<TRelatedItem>>> sourcePropertyLambda) where TRelatedItem : DbParametricItem, new();
    }

    public interface IDbItemMapperFactory
    {
        /// <summary>
        /// The generic Get requires DbParametricItem at compile time, while the Type overload has
        /// no such check.
        /// </summary>
        IDbItemMapper<TDbItem> Get<TDbItem>() where TDbItem : DbParametricItem;
        IDbItemMapper Get(Type forType);
    }
}
