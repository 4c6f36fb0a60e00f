using System;
using System.Reflection;

namespace Infrastructure.ORM.Attribute
{
    /// <summary>
    ///     AttributeDefinition bound to a database column.
    ///     Such an entry can be made up by a single column or formatted usage of multiple columns in a string,
    ///     as a SqlReadOnlyCalculatedValueAttribute.
    ///     If a value is populated on one of those, it's not added to the SQL commands ( Insert, Update ).
    ///     Use the <see cref="DbValueAttributeDefinitionBuilder{TItem}" /> to construct instances of this type.
    /// </summary>
    public class DbValueAttributeDefinition : DbAttributeDefinition, IContextDbAttributeDefinition,
                                              IPersistenceAttribute, IPersistedAttribute, IBoundProperty,
                                              ICanBindProperty, IDbReturningAttributeDefinition
    {
        /// <summary>
        /// The StringId may differ from the column name; the shorter constructors use the column
        /// name for both.
        /// </summary>
        public DbValueAttributeDefinition(string stringId, FormattableString labelFormat, string relationAlias,
                                          string databaseAttributeName, bool isReadOnly, bool replaceEmptyWithNull,
                                          AttributeType attributeType) :
            base(stringId)
        {
            LabelFormat = labelFormat;
            AttributeType = attributeType;
            IsReadOnly = isReadOnly;
            IsDefaultIncludedInLoad = true;
            DbAttribName = databaseAttributeName;
            TableRelationAlias = relationAlias;
            ReplaceEmptyWithNull = replaceEmptyWithNull;
        }

        public DbValueAttributeDefinition(FormattableString labelFormat, string relationAlias,
                                          string databaseAttributeName, bool isReadOnly, bool replaceEmptyWithNull,
                                          AttributeType attributeType) :
            this(databaseAttributeName, labelFormat, relationAlias, databaseAttributeName, isReadOnly,
                 replaceEmptyWithNull, attributeType)
        {
        }

        public DbValueAttributeDefinition(FormattableString labelFormat, string databaseAttributeName, bool isReadOnly,
                                          bool replaceEmptyWithNull, AttributeType attributeType) :
            this(labelFormat, string.Empty, databaseAttributeName, isReadOnly, replaceEmptyWithNull, attributeType)
        {
        }

        public DbValueAttributeDefinition(FormattableString labelFormat, string databaseAttributeName, bool isReadOnly,
                                          bool replaceEmptyWithNull, AttributeType attributeType,
                                          FormattableString groupFormat)
            :
            this(labelFormat, string.Empty, databaseAttributeName, isReadOnly, replaceEmptyWithNull, attributeType)
        {
            AttributeGroupFormat = groupFormat;
        }

        public DbValueAttributeDefinition(FormattableString labelFormat, string relationAlias,
                                          string databaseAttributeName, bool isReadOnly, bool replaceEmptyWithNull,
                                          AttributeType attributeType, FormattableString groupFormat) :
            this(labelFormat, relationAlias, databaseAttributeName, isReadOnly, replaceEmptyWithNull, attributeType)
        {
            AttributeGroupFormat = groupFormat;
        }

        #region properties

        /// <inheritdoc />
        public string TableRelationAlias { get; internal set; }

        /// <summary>
        ///     If true, when an empty string is assigned to the attribute, it is replaced by null when extracted from attribute.
        /// </summary>
        public bool ReplaceEmptyWithNull { get; }

        /// <summary>
        ///     The name of the column in the database
        /// </summary>
        public string DbAttribName { get; }

        /// <inheritdoc />
        public string CustomSelectAttrib { get; internal set; }
        #endregion

        #region DbAttributeDefinition overrides

        /// <inheritdoc />
        public override string SelectAttrib => GetSelectAttrib(TableRelationAlias);

        /// <inheritdoc />
        public override string SelectAs => GetSelectAs(TableRelationAlias);

        /// <inheritdoc />
        public override string ReturningSelectPart => DbAttribName + " AS " + SelectAs;
        #endregion

        #region IContextDbAttributeDefinition Members

        /// <inheritdoc />
        public bool IsKey => AttributeType.DataType == AttributeDataType.Id;

        /// <inheritdoc />
        public AttributeStorageType AttributeStorageType => AttributeType.StorageType;

        #endregion

        #region IPersistenceAttribute Members

        /// <inheritdoc />
        public PropertyInfo PropertyInfo { get; internal set; }

        /// <inheritdoc />
        public bool IsBound => PropertyInfo != null;

        /// <summary>
        ///     Gets the attribute value to be used when persisting an item using this attribute
        /// </summary>
        /// <param name="item">The item with potentially a attribute reference to this type, or if <see cref="PropertyInfo"/> is present an value to be read from property. </param>
        /// <returns>The primitive value of the attribute or property reference by the item. </returns>
        public object GetPersistValue(DbParametricItem item)
        {
            // With no stored attribute one is created, and for bound properties that attribute
            // reads the property value.
            var attrib = item.HasAttribute(this) ? item.GetAttribute(this) : CreateAttribute(item);
            return attrib.Value;
        }

        /// <summary>
        /// Gets the same value as <see cref="GetPersistValue"/>, but doesn't read-based values from properties. It use the attribute stored value in item.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public object GetLastPersistedValue(DbParametricItem item)
        {
            var attrib = item.HasAttribute(this) ? item.GetAttribute(this) : CreateAttribute(item);
            return attrib.LastPersistedValue;
        }

        /// <summary>
        ///     Query whether this attribute should be persisted, both on Insert and Update.
        /// </summary>
        /// <param name="item">The item.</param>
        public bool ShouldPersistValue(DbParametricItem item)
        {
            // If readonly we don't want to persist values (ie. sum)
            if (IsReadOnly)
                return false;

            // For bound property, let the attribute monitor the property value
            if (PropertyInfo != null && item.HasAttribute(this) && item.GetAttribute(this) is DbPropertyAttribute pattr)
                pattr.Refresh();

            //it's an insert so we only want to persist if it's a key or it's been populated
            // Don't instantiate object for empty Attribute, when Property is not assigned
            if (item.IsNew)
            {
                // On insert, a bound property always gets an attribute, so its value is written
                // even if it was never read through the attribute.
                if (PropertyInfo != null && !item.HasAttribute(this))
                    CreateAttribute(item);

                // A key is always part of an insert, even with no value; other unbound attributes
                // go in only when set.
                return IsKey || item.HasAttribute(this);
            }

            //it's an update so we only want to persist if the attribute has been changed
            return item.HasAttribute(this) && item.GetAttribute(this).HasChanged;
        }

        /// <inheritdoc />
        public void ValuePersisted(DbParametricItem item)
        {
            // Marks the current value as saved, so HasChanged is false until it changes again.
            if (item.HasAttribute(this))
                item.GetAttribute(this).SetValueIsSaved();
        }
        #endregion

        /// <inheritdoc />
        public override IValueAttribute CreateAttribute(DbParametricItem forItem)
        {
            // Bound definitions get an attribute that follows the item's property instead of
            // storing its own value.
            if (PropertyInfo != null)
                return new DbPropertyAttribute(this, forItem);

            return base.CreateAttribute(forItem);
        }


        #region IDbReturningAttributeDefinition Members

        /// <summary>
        ///     Gets the select part as it should be used in an insert or update statements returning part.
        /// </summary>
        /// <param name="relationAlias"></param>
        public string GetSelectAttrib(string relationAlias)
        {
            var relAliasPart = string.Empty;
            if (string.IsNullOrEmpty(relationAlias) == false)
                relAliasPart = $"{relationAlias}.";

            // A custom select expression replaces the column name but still gets the alias prefix.
            if (string.IsNullOrEmpty(CustomSelectAttrib) == false)
                return relAliasPart + CustomSelectAttrib;

            return relAliasPart + DbAttribName;
        }

        public string GetSelectAs(string relationAlias)
        {
            if (string.IsNullOrEmpty(relationAlias))
                return DbAttribName;

            return relationAlias + "_" + DbAttribName;
        }
        #endregion
        /// <inheritdoc />
        public bool IsBoundTo(PropertyInfo propertyInfo)
        {
            // Matches on property name only, so a property with the same name on another type also
            // counts as bound.
            return PropertyInfo != null && propertyInfo.Name == PropertyInfo.Name;
        }
    }
}
