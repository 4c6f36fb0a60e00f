/*
 * Turns a relation between items into an attribute definition, so the related item can be read,
 * set, loaded and cleared through the same interfaces as plain values. Each of these operations
 * delegates to the wrapped relation definition. Its database attributes are the relation's
 * property-bound sibling attributes. Create builds the generic subclass for the relation's related
 * item type at run time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM.Relations;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM.Attribute
{
    /// <summary>
    ///     Is used as name by <see cref="DbParametricItem" /> when a relation is an attribute <see cref="DbAttributeDefinition" />.
    /// </summary>
    public abstract class
        DbRelationAttributeDefinition:
        AttributeDefinition,
        IGetValueThroughDefinition,
        ISetValueThroughDefinition,
        IHasDependentDbAttributeDefinitions,
        IClearValueOnReload
    {
        readonly IRelatedItemDefinition relationDef;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DbRelationAttributeDefinition" /> class.
        /// </summary>
        /// <param name="relation">The relation.</param>
        protected DbRelationAttributeDefinition(IRelatedItemDefinition relation) :
            base(GetRelatedStringId(relation))
        {
            relationDef = relation;


            // Only the first foreign key decides the storage type. When that key has no attribute
            // type, storage falls back to Integer; the data type is always ForeignKeyId.
            var indicativeFk = relation.ForeignKeyDefinitions.FirstOrDefault();
            var storageType = indicativeFk?.AttributeType?.StorageType;

            AttributeType = new AttributeType(storageType ?? AttributeStorageType.Integer,
                                              AttributeDataType.ForeignKeyId);
        }
        /// <summary>
        /// Read from the relation on each access rather than stored here.
        /// </summary>
        public IEnumerable<DbAttributeDefinition> DependentDefinitions
                                                                    => relationDef.PropertyBoundSiblingAttributes;

        public IRelatedItemDefinition RelationDefinition => relationDef;

        public static DbRelationAttributeDefinition Create(IRelatedItemDefinition relation)
        {
            // Checked first because building the string id and the generic type both dereference
            // the relation.
            if (relation == null)
                throw new OrmException("Unable to create relation attribute definition for null relation");

            // Builds DbRelationAttributeDefinition<T> for the related item type through
            // reflection, passing the relation to its constructor.
            return (DbRelationAttributeDefinition) Activator.CreateInstance(
                                                                            typeof(DbRelationAttributeDefinition<>)
                                                                               .MakeGenericType(relation
                                                                                   .RelatedItemType), relation);
        }

        #region IGetValueThroughDefinition Members

        /// <summary>
        ///     Returns the items value as object.
        /// </summary>
        /// <param name="forItem"></param>
        public object GetValue(DbParametricItem forItem)
        {
            // Goes through GetOrCreateRelatedObject, while IsLoaded uses GetRelatedObject and only
            // reports whether it returns non-null.
            return relationDef.GetOrCreateRelatedObject(forItem);
        }

        public bool IsLoaded(DbParametricItem forItem)
        {
            return relationDef.GetRelatedObject(forItem) != null;
        }
        #endregion

        #region ISetValueThroughDefinition Members

        /// <summary>
        ///     Assign an object as value to a specific item.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="forItem">The item.</param>
        public void SetValue(object value, DbParametricItem forItem)
        {
            // An empty string is treated as no related item. Any other value must be a
            // DbParametricItem or null, or the cast throws InvalidCastException.
            if (value is string s && s.Length == 0)
                value = null;

            relationDef.SetRelatedObject((DbParametricItem) value, forItem);
        }
        #endregion
        /// <inheritdoc />
        public void LoadContainedItem(object value, DbParametricItem forItem)
        {
            // The same empty-string and cast rules as SetValue apply here.
            if (value is string s && s.Length == 0)
                value = null;

            relationDef.LoadContainedItem((DbParametricItem) value, forItem);
        }

        public override IEnumerable<DbAttributeDefinition> ToDbAttributes()
        {
            // Copied into a list, so callers get a snapshot of the sibling attributes.
            return DependentDefinitions.ToList();
        }
        /// <inheritdoc />
        public void ClearValue(DbParametricItem forItem)
        {
            relationDef.ClearValue(forItem);
        }

        /// <summary>
        ///     Creates a string id based up on the foreign keys participating in the relation.
        /// </summary>
        static string GetRelatedStringId(IRelatedItemDefinition relation)
        {
            // Foreign keys "customer_id" and "site_id" give "customer_id_site_id_prop". A relation
            // with no foreign keys makes Aggregate throw InvalidOperationException.
            return relation.ForeignKeyDefinitions.Select(f => f.StringId).Aggregate((a, b) => a + "_" + b) + "_prop";
        }
    }
}
