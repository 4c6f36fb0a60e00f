/*
 * Builds equality filters for one boolean property of a database item, in the same way as the
 * generic filter builder. The property's definition is looked up once from the mapper, each
 * condition goes to the caller's callback, and the owning builder is returned for chaining.
 */
using System;
using System.Linq.Expressions;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM.Filter
{
    public class BooleanFilterBuilder<TDbItem>
        where TDbItem : DbParametricItem, new()
    {
        private readonly DbFilterBuilder<TDbItem> cond;
        private readonly Action<DbFilter> addFilterAction;
        private readonly DbAttributeDefinition valueDef;

        public BooleanFilterBuilder(
            DbFilterBuilder<TDbItem> cond,
            Expression<Func<TDbItem, bool>> expression,
            Action<DbFilter> addFilterAction)
        {
            var mapper = DbItemMapperManager.GetInstance<TDbItem>();
            valueDef = mapper.GetProperty(expression);
            this.addFilterAction = addFilterAction;
            this.cond = cond;
        }

        public DbFilterBuilder<TDbItem> IsEqualTo(bool value)
        {
            var filter = new DbFilter(new DbFilterAttribute(valueDef, "=", value));
            addFilterAction(filter);
            return cond;
        }

        /// <summary>
        /// IsTrue and IsFalse are shorthands that pass a fixed value to IsEqualTo.
        /// </summary>
        public DbFilterBuilder<TDbItem> IsTrue()
        {
            return IsEqualTo(true);
        }

        public DbFilterBuilder<TDbItem> IsFalse()
        {
            return IsEqualTo(false);
        }
    }
}
