/*
 * Builds a DbFilter for one item type through a fluent chain. Each Where, And or Or overload
 * returns a typed builder for the chosen member. That builder later hands its finished comparison
 * back through the callback given here, which merges it into the stored filter and returns this
 * builder for further chaining. The first merged filter becomes the whole filter, later ones are
 * joined in call order, and GetFilter returns null if nothing was added.
 */
using System;
using System.Linq.Expressions;
using Infrastructure.ORM.Relations;

namespace Infrastructure.ORM.Filter
{
    public class DbFilterBuilder<TDbItem> where TDbItem : DbParametricItem, new()
    {
        /// <summary>
        /// The combined filter so far; it stays null until the first typed builder reports a
        /// comparison, which is why both private merge methods test for null.
        /// </summary>
        private DbFilter DbFilter { get; set; }

        /// <summary>
        /// The typed Where overloads just delegate to the matching And, so starting a chain with
        /// Where or with And gives the same result.
        /// </summary>
        public StringFilterBuilder<TDbItem> Where(Expression<Func<TDbItem, string>> expression)
        {
            return And(expression);
        }

        public BooleanFilterBuilder<TDbItem> Where(Expression<Func<TDbItem, bool>> expression)
        {
            return And(expression);
        }

        public IntFilterBuilder<TDbItem> Where(Expression<Func<TDbItem, int>> expression)
        {
            return And(expression);
        }

        public NullableIntFilterBuilder<TDbItem> Where(Expression<Func<TDbItem, int?>> expression)
        {
            return And(expression);
        }

        public EnumFilterBuilder<TDbItem> Where(Expression<Func<TDbItem, System.Enum>> expression)
        {
            return And(expression);
        }

        /// <summary>
        /// The constraint limits TProperty to DbParametricItem types, so this overload serves
        /// members that hold a related item.
        /// </summary>
        public RelationFilterBuilder<TDbItem, TProperty> Where<TProperty>(Expression<Func<TDbItem, TProperty>> expression)
            where TProperty : DbParametricItem, new()
        {
            return And(expression);
        }

        public DbFilterBuilder<TDbItem> WhereExists<TSubEntity>(
            Func<DbFilterBuilder<TSubEntity>, DbFilterBuilder<TSubEntity>> filterFunc)
            where TSubEntity : DbParametricItem, new()
        {
            return AndExists(filterFunc);
        }

        /// <summary>
        /// Adds an exists condition on a sub entity. filterFunc builds the sub entity's filter, and
        /// InverseRelationFilterBuilder turns it into a filter on TDbItem through the sub entity's
        /// relation back to this type. The result is joined with And.
        /// </summary>
        public DbFilterBuilder<TDbItem> AndExists<TSubEntity>(
            Func<DbFilterBuilder<TSubEntity>, DbFilterBuilder<TSubEntity>> filterFunc)
            where TSubEntity : DbParametricItem, new()
        {
            var builder = new InverseRelationFilterBuilder<TDbItem, TSubEntity>(filterFunc);
            And(builder.GetFilter());
            return this;
        }

        /// <summary>
        /// Same as AndExists but takes a filter built elsewhere; both exists variants here join
        /// their result with And.
        /// </summary>
        public DbFilterBuilder<TDbItem> WhereExists<TSubEntity>(DbFilter subEntityFilter)
            where TSubEntity : DbParametricItem, new()
        {
            var builder = new InverseRelationFilterBuilder<TDbItem, TSubEntity>(subEntityFilter);
            And(builder.GetFilter());
            return this;
        }

        public StringFilterBuilder<TDbItem> And(Expression<Func<TDbItem, string>> expression)
        {
            // The lambda is the callback the typed builder calls once a comparison is chosen; it
            // binds the private And, so that comparison is joined with And.
            return new StringFilterBuilder<TDbItem>(this, expression, (filter => And(filter)));
        }

        public BooleanFilterBuilder<TDbItem> And(Expression<Func<TDbItem, bool>> expression)
        {
            return new BooleanFilterBuilder<TDbItem>(this, expression, (filter => And(filter)));
        }

        public IntFilterBuilder<TDbItem> And(Expression<Func<TDbItem, int>> expression)
        {
            return new IntFilterBuilder<TDbItem>(this, expression, (filter => And(filter)));
        }

        public NullableIntFilterBuilder<TDbItem> And(Expression<Func<TDbItem, int?>> expression)
        {
            return new NullableIntFilterBuilder<TDbItem>(this, expression, (filter => And(filter)));
        }

        public EnumFilterBuilder<TDbItem> And(Expression<Func<TDbItem, System.Enum>> expression)
        {
            return new EnumFilterBuilder<TDbItem>(this, expression, (filter => And(filter)));
        }

        public RelationFilterBuilder<TDbItem,TProperty> And<TProperty>(Expression<Func<TDbItem, TProperty>> expression)
            where TProperty : DbParametricItem, new()
        {
            return new RelationFilterBuilder<TDbItem, TProperty>(this,expression, (filter => And(filter)));
        }


        /// <summary>
        /// The Or overloads cover string, bool, int and related-item members. They differ from And
        /// only in the callback, so the comparison is joined to the existing filter with Or.
        /// </summary>
        public StringFilterBuilder<TDbItem> Or(Expression<Func<TDbItem, string>> expression)
        {
            return new StringFilterBuilder<TDbItem>(this, expression, (filter => Or(filter)));
        }

        public BooleanFilterBuilder<TDbItem> Or(Expression<Func<TDbItem, bool>> expression)
        {
            return new BooleanFilterBuilder<TDbItem>(this, expression, (filter => Or(filter)));
        }

        public IntFilterBuilder<TDbItem> Or(Expression<Func<TDbItem, int>> expression)
        {
            return new IntFilterBuilder<TDbItem>(this, expression, (filter => Or(filter)));
        }

        public RelationFilterBuilder<TDbItem, TProperty> Or<TProperty>(Expression<Func<TDbItem, TProperty>> expression)
            where TProperty : DbParametricItem, new()
        {
            return new RelationFilterBuilder<TDbItem, TProperty>(this, expression, (filter => Or(filter)));
        }

        /// <summary>
        /// Starts an item-level condition using the mapper registered for TDbItem. Unlike the typed
        /// Where overloads, its result is joined with Or, not And. On an empty builder this makes
        /// no difference, because the first filter is taken as it is.
        /// </summary>
        public ItemFilterBuilder<TDbItem> Where()
        {
            var mapper = DbItemMapperManager.GetInstance<TDbItem>();
            return new ItemFilterBuilder<TDbItem>(this, filter => Or(filter), mapper);
        }

        /// <summary>
        /// Same as the parameterless Where, but the caller supplies the mapper, which decides which
        /// key attributes OneOf compares.
        /// </summary>
        public ItemFilterBuilder<TDbItem> Where(IDbItemMapper<TDbItem> mapper)
        {
            return new ItemFilterBuilder<TDbItem>(this, filter => Or(filter), mapper);
        }

        public DbFilter GetFilter()
        {
            return DbFilter;
        }


        /// <summary>
        /// Merges one finished filter. The first is stored as it is; each later one is combined
        /// through DbFilter.And, and the result replaces the stored filter. For example, filters a,
        /// b and c give a.And(b).And(c).
        /// </summary>
        private DbFilterBuilder<TDbItem> And(DbFilter filter)
        {
            DbFilter = DbFilter == null
                ? filter
                : DbFilter.And(filter);
            return this;
        }

        /// <summary>
        /// Or counterpart of the merge above. For example, a added with And, then b with And, then
        /// c with Or yields a.And(b).Or(c), combined in call order.
        /// </summary>
        private DbFilterBuilder<TDbItem> Or(DbFilter filter)
        {
            DbFilter = DbFilter == null
                ? filter
                : DbFilter.Or(filter);
            return this;
        }

    }
}
