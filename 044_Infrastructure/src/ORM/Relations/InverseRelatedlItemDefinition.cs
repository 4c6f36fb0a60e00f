/*
 * Describes a one-to-many relation in which a TReferenced parent owns a list of TDbItem children,
 * found by a foreign key. BindTo names the parent's list property, and Where adds an optional SQL
 * condition. CreateRelatedLazyList then assigns that property a lazily loading list, built from
 * GetRelatedItemsFilter.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using Infrastructure.Data;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM.Relations
{
    public class InverseRelatedlItemDefinition<TDbItem, TReferenced> : IInverseRelatedlItemDefinition
        where TDbItem : DbParametricItem, new()
        where TReferenced : DbParametricItem
    {
        /// <summary>
        /// Raw SQL text ANDed onto the foreign-key filter; a null or empty value adds nothing.
        /// </summary>
        private string whereCondition;

        public InverseRelatedlItemDefinition(DbAttributeDefinition foreignKeyDefinition,
            DbValueAttributeDefinition relatedAttributeDefinition)
        {
            this.ForeignKeyDefinition = foreignKeyDefinition;
            this.RelatedAttributeDefinition = relatedAttributeDefinition;
        }

        public PropertyInfo PropertyInfo { get; set; }

        protected DbAttributeDefinition ForeignKeyDefinition { get; }
        protected DbValueAttributeDefinition RelatedAttributeDefinition { get; }

        public InverseRelatedlItemDefinition<TDbItem, TReferenced> BindTo(
            Expression<Func<TReferenced, IList<TDbItem>>> sourcePropertyLambda)
        {
            this.PropertyInfo = ReflectionHelper.GetPropertyInfo(sourcePropertyLambda);
            return this;
        }

        /// <summary>
        /// BindTo must have run first, because PropertyInfo is where the list is stored; no query
        /// runs here, only when the list is first read.
        /// </summary>
        public void CreateRelatedLazyList(DbParametricItem relatedItem, ISqlExecuter executer)
        {
            var list = new LazyDbParametricItemList<TDbItem>(GetRelatedItemsFilter(relatedItem), executer);
            this.PropertyInfo.SetValue(relatedItem, list, null);
        }

        public InverseRelatedlItemDefinition<TDbItem, TReferenced> Where(string whereCondition)
        {
            this.whereCondition = whereCondition;
            return this;
        }

        /// <summary>
        /// The parent's key is read through its property when RelatedAttributeDefinition has one,
        /// and otherwise from the parent's stored attribute value.
        /// </summary>
        public DbFilter GetRelatedItemsFilter(DbParametricItem parentItem)
        {
            object keyVal;

            if (this.RelatedAttributeDefinition.PropertyInfo != null)
            {
                keyVal = this.RelatedAttributeDefinition.PropertyInfo.GetValue(parentItem, null);
            }
            else
            {
                keyVal = parentItem.GetAttribute(this.RelatedAttributeDefinition).Value;
            }

            DbFilter filter = GetFilterCondition(keyVal);

            if (!string.IsNullOrEmpty(this.whereCondition))
            {
                filter = filter.And(new DbFilter(this.whereCondition));
            }

            return filter;
        }

        /// <summary>
        /// Does nothing and reports true; derived relations can override it.
        /// </summary>
        public virtual bool PersistRelation(object owningEntity, ISqlExecuter executer)
        {
            return true;
        }

        /// <summary>
        /// Virtual, so derived relations can build a different filter from the same key value.
        /// </summary>
        protected virtual DbFilter GetFilterCondition(object keyVal)
        {
            return new DbFilter(new DbFilterAttribute(this.ForeignKeyDefinition, keyVal));
        }
    }
}
