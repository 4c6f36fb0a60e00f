/*
 * Base class for fluent builders that have started adding includes. It forwards Get, GetCount and
 * GetPaged to the shared BuilderHelper. Its protected helpers turn a property expression into a
 * relation attribute definition, using TDbItem's mapper, and add it to the helper's included
 * attributes. The private protected constructor limits subclasses to this assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM.Read
{
    public abstract class ItemBuilderIncluding<TDbItem> : IItemBuilderFluent<TDbItem> where TDbItem : DbParametricItem, new()
    {
        private protected ItemBuilderIncluding(BuilderHelper<TDbItem> builder)
        {
            this.Builder = builder;
        }

        internal BuilderHelper<TDbItem> Builder { get; }

        public IEnumerable<TDbItem> Get()
        {
            return this.Builder.Get();
        }

        public IEnumerable<TDbItem> Get(int limit)
        {
            return this.Builder.Get(limit, 0);
        }

        public IEnumerable<TDbItem> Get(int limit, int offset)
        {
            return this.Builder.Get(limit, offset);
        }

        public int GetCount()
        {
            return this.Builder.GetCount();
        }

        public IEnumerable<TDbItem> GetPaged(int offset, int pageSize)
        {
            return this.Builder.GetPaged(offset, pageSize);
        }

        protected void AddIncluding<TProperty>(Expression<Func<TDbItem, TProperty>> includeProperty) where TProperty : DbParametricItem, new()
        {
            // The relation definition for the expression comes from TDbItem's mapper. Adding it to
            // the included attributes makes reads fetch the related entity with the item.
            var mapper = DbItemMapperManager.GetInstance<TDbItem>();
            var relationAttributeDefinition = mapper.GetPropertyForRelation(includeProperty);
            AddIncludingRelation(relationAttributeDefinition);
        }

        protected void AddIncluding<TProperty>(Expression<Func<TDbItem, Lazy<TProperty>>> includeProperty) where TProperty : DbParametricItem, new()
        {
            var mapper = DbItemMapperManager.GetInstance<TDbItem>();
            var relationAttributeDefinition = mapper.GetPropertyForRelation(includeProperty);
            AddIncludingRelation(relationAttributeDefinition);
        }

        /// <summary>
        /// Includes the relation itself plus chosen attributes of the related entity. Each chosen
        /// attribute is expanded with ToDbAttributes and wrapped by the relation definition before
        /// it is added.
        /// </summary>
        protected void AddIncluding<TRelatedEntity>(
                Expression<Func<TDbItem, TRelatedEntity>> expression,
                IEnumerable<IAttributeDefinition> attributesToLoadOnTRelatedEntity)
            where TRelatedEntity : DbParametricItem, new()
        {
            var mapper = DbItemMapperManager.GetInstance<TDbItem>();
            var relatedDefinition = mapper.GetRelation(expression);
            // Calls the single-expression overload so that the relation attribute is included as
            // well as its attributes.
            AddIncluding(expression);
            var defs = attributesToLoadOnTRelatedEntity
                .SelectMany(d => d.ToDbAttributes()).Select(def => relatedDefinition.WrapAttributeDefinition(def)).AsList();
            this.Builder.IncludeAttribs(defs);
        }

        /// <summary>
        /// Wraps the single definition in an array because IncludeAttribs takes a sequence.
        /// </summary>
        private void AddIncludingRelation<TProperty>(DbRelationAttributeDefinition<TProperty> relationAttributeDefinition)
            where TProperty : DbParametricItem, new()
        {
            this.Builder.IncludeAttribs(new[] { relationAttributeDefinition });
        }
    }
}
