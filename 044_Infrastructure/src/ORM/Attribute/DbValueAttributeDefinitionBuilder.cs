using System;
using System.Linq.Expressions;
using System.Reflection;
using Languages;

namespace Infrastructure.ORM.Attribute
{
    /// <summary>
    ///     The configurations of values to be extracted directly from database,
    ///     using mapping to an database name only.
    /// </summary>
    public class
        DbValueAttributeDefinitionBuilder<TItem> :
                       AttributeDefinitionBuilderBase<DbValueAttributeDefinition, DbValueAttributeDefinitionBuilder<TItem>>,
                       IAttributeDefinitionBuilderFluent<DbValueAttributeDefinitionBuilder<TItem>>,
                       IAttributeDefinitionBuilderFluentBasic<DbValueAttributeDefinitionBuilder<TItem>>
    {
        private readonly string columnName;
        private readonly string relationAlias;
        private string publicId;

        private FormattableString labelFormat;
        private FormattableString groupFormat;
        private FormattableString descriptionFormat;
        private FormattableString helpTextFormat;
        private FormattableString longLabelFormat;
        private PropertyInfo propertyInfo;
        private bool isReadOnly;
        private bool replaceEmptyWithNull;
        private bool isReturningAttribute;

        public DbValueAttributeDefinitionBuilder(string columnName):
            this(columnName, string.Empty)
        {
        }

        public DbValueAttributeDefinitionBuilder(string columnName, string relationAlias)
        {
            this.columnName = columnName;
            this.relationAlias = relationAlias;
            // The StringId defaults to the column name and stays so unless set later.
            StringId = this.columnName; // default the stringId to column name, 

            labelFormat = Language.Empty;
            groupFormat = Language.Empty;
            descriptionFormat = Language.Empty;

            isReadOnly = false;
            // By default empty strings are stored as null; NotNullable turns this off.
            replaceEmptyWithNull = true;
            // Values are not read back after saving unless AsReturning is called.
            isReturningAttribute = false; // custom properties are not returned by default
            propertyInfo = null;
        }

        /// <summary>
        ///     Binds the attribute to an item's property, similar to other .net ORM systems where a field
        ///     is given a string name, and bound to a property using Expression lambda.
        /// </summary>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="sourcePropertyLambda">The source property.</param>
        public DbValueAttributeDefinitionBuilder<TItem> BindTo<TProperty>(
                                                                          Expression<Func<TItem, TProperty>>
                                                                              sourcePropertyLambda)
        {
            Invalidate();

            // When no type was set before, it is taken from the property, with Nullable<T>
            // unwrapped to T, e.g. int? gives the Integer type. A type set later with
            // WithAttributeType still replaces it.
            propertyInfo = ReflectionHelper.GetPropertyInfo(sourcePropertyLambda);
            if (AttributeType == null)
            {
                Type t;
                if (propertyInfo.PropertyType.IsGenericType &&
                    propertyInfo.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                    t = propertyInfo.PropertyType.GetGenericArguments()[0];
                else
                    t = propertyInfo.PropertyType;

                AttributeType = AttributeType.CreateFromSystemType(t);
            }

            return this;
        }

        /// <summary>
        ///     As returning specifies that the attribute Value should returned using RETURNING SQL statements when this attribute
        ///     is UPDATE'd or INSERT'ed.
        ///     For custom properties, this is by default false, so if nothing is specified for a custom property, it is not
        ///     reloaded from database ever.
        /// </summary>
        public DbValueAttributeDefinitionBuilder<TItem> AsReturning()
        {
            Invalidate();

            isReturningAttribute = true;
            return this;
        }

        /// <summary>
        /// Empty values are not replaced by null.
        /// </summary>
        /// <returns></returns>
        public DbValueAttributeDefinitionBuilder<TItem> NotNullable()
        {
            Invalidate();

            replaceEmptyWithNull = false;
            return this;
        }

        /// <summary>
        ///     Creates a read-only attribute.
        /// </summary>
        public DbValueAttributeDefinitionBuilder<TItem> AsReadOnly()
        {
            Invalidate();

            isReadOnly = true;
            return this;
        }

        /// <summary>
        ///     Publics the identifier. Used in public API as identifier for this attribute.
        /// </summary>
        /// <param name="publicId">The public identifier.</param>
        /// <returns></returns>
        public DbValueAttributeDefinitionBuilder<TItem> WithPublicId(string publicId)
        {
            Invalidate();

            this.publicId = publicId;
            return this;
        }

        /// <summary>
        ///     With label describing the attribute.
        /// </summary>
        /// <summary>
        /// Marks the column as the item's serial id, as DbItemMapper.SerialId does.
        /// </summary>
        public DbValueAttributeDefinitionBuilder<TItem> SerialId() =>
            AsReadOnly().AsReturning().NotNullable().WithAttributeType(new AttributeType(AttributeDataType.Id));

        public DbValueAttributeDefinitionBuilder<TItem> WithLabel(FormattableString labelFormat)
        {
            Invalidate();

            this.labelFormat = labelFormat;
            return this;
        }

        /// <summary>
        ///     With description text used as tooltip in GUIs.
        /// </summary>
        public DbValueAttributeDefinitionBuilder<TItem> WithDescription(FormattableString descriptionFormat)
        {
            Invalidate();

            this.descriptionFormat = descriptionFormat;
            return this;
        }

        /// <summary>
        ///     With an alternative detailed description of the attribute.
        /// </summary>
        public DbValueAttributeDefinitionBuilder<TItem> WithHelpText(FormattableString helpTextFormat)
        {
            Invalidate();

            this.helpTextFormat = helpTextFormat;
            return this;
        }

        /// <summary>
        ///     Define a longer label than the normal format. Used in views as somewhat longer labels. e.g. in an excel sheet,
        ///     columns may have space for a longer label than what the normal format provides.
        /// </summary>
        public DbValueAttributeDefinitionBuilder<TItem> WithLongLabel(FormattableString longLabelFormat)
        {
            Invalidate();

            this.longLabelFormat = longLabelFormat;
            return this;
        }

        /// <summary>
        ///     With grouping of attributes, e.g. in instance documents
        /// </summary>
        public DbValueAttributeDefinitionBuilder<TItem> WithGroupLabel(FormattableString groupLabelFormat)
        {
            Invalidate();

            groupFormat = groupLabelFormat;
            return this;
        }

        /// <summary>
        ///     With an <see cref="AttributeType" />. The type is used when serializing the attribute towards communication
        ///     channels such as API, GUI and Excel. The attribute type is extracted from Expression lambda if used.
        /// </summary>
        public DbValueAttributeDefinitionBuilder<TItem> WithAttributeType(AttributeType at)
        {
            // Some attribute types mark the builder as volatile before the type is stored.
            if (IsVolatileAttributeType(at))
            {
                SetVolatile();
            }

            Invalidate();

            AttributeType = at;
            return this;
        }

        /// <summary>
        ///     With an <see cref="AttributeType" />. The type is used when serializing the attribute towards communication
        ///     channels such as API, GUI and Excel. The attribute type is extracted from Expression lambda if used.
        /// </summary>
        public DbValueAttributeDefinitionBuilder<TItem> WithAttributeType(AttributeDataType unitType)
        {
            Invalidate();

            return WithAttributeType(new AttributeType(unitType));
        }

        public DbValueAttributeDefinitionBuilder<TItem> WithAttributeType(AttributeStorageType storageType) =>
            WithAttributeType(AttributeType.CreateFromStorageType(storageType));

        public DbValueAttributeDefinitionBuilder<TItem> WithAttributeType(AttributeDataType dataType, AttributeStorageType storageType) =>
            WithAttributeType(new AttributeType(storageType, dataType));

        public DbValueAttributeDefinitionBuilder<TItem> WithAttributeType(AttributeStorageType storageType, AttributeDataType dataType) =>
            WithAttributeType(new AttributeType(storageType, dataType));

        /// <summary>
        ///     Specify the number of digits to be used in the GUI. An empty string will be filled with zeros, to match the number
        ///     of digits specified.
        /// </summary>
        public DbValueAttributeDefinitionBuilder<TItem> SetNumberOfDigits(int numberOfDigits)
        {
            Invalidate();
            NumberOfDigits = numberOfDigits;
            return this;
        }

        /// <summary>
        ///     Specify the number of digits available after the decimal point. Initialization from <see cref="AttributeType"/> use <see cref="AttributeType.DecimalPrecision"/>
        /// </summary>
        public DbValueAttributeDefinitionBuilder<TItem> SetDecimalPrecision(int decimalPrecision)
        {
            Invalidate();

            DecimalPrecision = decimalPrecision;
            return this;
        }

        /// <summary>
        ///     With a <see cref="AttributeTypeVisibility" />. Indicates if and how the attribute (based on this type) is
        ///     visible to end users in the different channels.
        /// </summary>
        public DbValueAttributeDefinitionBuilder<TItem> WithVisibility(AttributeTypeVisibility visibility)
        {
            Invalidate();

            Visibility = visibility;
            return this;
        }

        /// <inheritdoc />
        protected override DbValueAttributeDefinition DoBuild()
        {
            // Help text falls back to the description when no help text is set.
            var definition = new DbValueAttributeDefinition(StringId, labelFormat, relationAlias,
                                                            columnName, isReadOnly, replaceEmptyWithNull, AttributeType)
                             {
                                 IsReturningAttribute = isReturningAttribute,
                                 LabelDescriptionFormat = descriptionFormat,
                                 HelpTextFormat = helpTextFormat ?? descriptionFormat,
                                 AttributeGroupFormat = groupFormat,
                                 LongLabelFormat = longLabelFormat,
                                 PropertyInfo = propertyInfo
                             };

            if (!string.IsNullOrEmpty(publicId))
            {
                definition.OverridePublicId(publicId);
            }

            // Digits are copied only when set, so the definition's own default stays otherwise.
            if (NumberOfDigits != null)
            {
                definition.NumberOfDigits = NumberOfDigits.Value;
            }

            // Build's AssertBuilder has already put DecimalPrecision into the attribute type, so
            // Precision takes the configured value from there.
            if (DecimalPrecision != null && definition.Precision != definition.AttributeType.DecimalPrecision)
            {
                definition.Precision = definition.AttributeType.DecimalPrecision;
            }

            return definition;
        }

        /// <inheritdoc />
        protected override void AssertShouldBeVolatile()
        {
            var shouldBeVolatile = IsVolatile;
        }
    }
}
