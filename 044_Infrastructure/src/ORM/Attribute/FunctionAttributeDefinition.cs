using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Languages;

namespace Infrastructure.ORM.Attribute
{
    /// <summary>
    ///     Allows for the binding of a side effect free function that extracts a value from the bound item.
    /// </summary>
    /// <typeparam name="TDbItem">The type of the bound item.</typeparam>
    /// <typeparam name="TRes">The type of the result.</typeparam>
    public class FunctionAttributeDefinition<TDbItem, TRes> : AttributeDefinition, IHasDependentDbAttributeDefinitions,
                                                              IGetValueThroughDefinition, ICanBindProperty
        where TDbItem : DbParametricItem
    {
        private readonly Func<TDbItem, TRes> getValueFunc;
        private PropertyInfo propertyInfo;

        /// <summary>
        ///     Initializes a new instance of the <see cref="FunctionAttributeDefinition{TDbItem, TRes}" /> class.
        /// </summary>
        /// <param name="stringId">The ORM string identifier.</param>
        /// <param name="labelFormat">The attribute label.</param>
        /// <param name="lambdaFunction">
        ///     The lambda function executed to extract value from the instance. The instance item is
        ///     previously verified to pass the Match predicate if present. If no Match predicate is specified, the function still
        ///     may return null/empty values. to hide the particular producted instance.
        /// </param>
        /// <param name="dependentDefinitions">
        ///     The attribute definitions used in the function. The definitions given here are directly
        ///     included for loading in the database, by being followed by SELECT.
        /// </param>
        /// <param name="resultType">Type of the extracted result. By default deducted from the function type TRes</param>
        public FunctionAttributeDefinition(string stringId, FormattableString labelFormat,
                                           Func<TDbItem, TRes> lambdaFunction,
                                           IEnumerable<AttributeDefinition> dependentDefinitions,
                                           AttributeType resultType = null)
                : this(stringId, labelFormat, Language.Empty, lambdaFunction, dependentDefinitions, resultType)
        {
        }

        /// <summary>
        ///     A function attribute that needs no database column (it reads only what the item already holds).
        /// </summary>
        public FunctionAttributeDefinition(string stringId, FormattableString labelFormat, Func<TDbItem, TRes> lambdaFunction)
                : this(stringId, labelFormat, lambdaFunction, Enumerable.Empty<AttributeDefinition>())
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="FunctionAttributeDefinition{TDbItem, TRes}" /> class.
        /// </summary>
        /// <param name="stringId">The ORM string identifier.</param>
        /// <param name="labelFormat">The attribute label.</param>
        /// <param name="attributeGroupFormat">
        ///     Name of an attribute group this attribute should appear in. The group is created if
        ///     not already present.
        /// </param>
        /// <param name="lambdaFunction">
        ///     The lambda function executed to extract value from the instance. The instance item is
        ///     previously verified to pass the Match predicate if present. If no Match predicate is specified, the function still
        ///     may return null/empty values. to hide the particular producted instance.
        /// </param>
        /// <param name="dependentDefinitions">
        ///     The attribute definitions used in the function. The definitions given here are directly
        ///     included for loading in the database, by being followed by SELECT.
        /// </param>
        /// <param name="resultType">Type of the extracted result. By default deducted from the function type TRes</param>
        public FunctionAttributeDefinition(string stringId, FormattableString labelFormat,
                                           FormattableString attributeGroupFormat,
                                           Func<TDbItem, TRes> lambdaFunction,
                                           IEnumerable<AttributeDefinition> dependentDefinitions,
                                           AttributeType resultType = null)
                : base(stringId)
        {
            // Function attributes are computed and so always read-only.
            IsReadOnly = true;
            getValueFunc = lambdaFunction;

            LabelFormat = labelFormat;
            AttributeGroupFormat = attributeGroupFormat;
            // Without an explicit type, the type is taken from TRes.
            AttributeType = resultType ?? AttributeType.CreateFromSystemType(typeof(TRes));
            // Column dependencies are taken directly, and nested dependencies are flattened in;
            // Union removes duplicates so each column is selected once.
            DependentDefinitions =
                dependentDefinitions
                    .OfType<DbAttributeDefinition>()
                    .Union(from dep in dependentDefinitions.OfType<IHasDependentDbAttributeDefinitions>()
                           from define in dep.DependentDefinitions
                           select define)
                    .ToList();
        }

        /// <inheritdoc />
        public IEnumerable<DbAttributeDefinition> DependentDefinitions { get; private set; }

        /// <inheritdoc />
        public bool IsBound => propertyInfo != null;

        /// <inheritdoc />
        public object GetValue(DbParametricItem forItem)
        {
            // The cast throws if the item is not a TDbItem.
            var tItem = (TDbItem) forItem;
            return getValueFunc(tItem);
        }

        /// <inheritdoc />
        public bool IsLoaded(DbParametricItem dbParametricItem)
        {
            // The value can only be computed when every column it needs has been loaded; with no
            // dependencies it always counts as loaded.
            return DependentDefinitions.All(dbParametricItem.HasAttribute);
        }

        /// <inheritdoc />
        public override IEnumerable<DbAttributeDefinition> ToDbAttributes()
        {
            return DependentDefinitions.ToList();
        }

        /// <summary>
        /// Binding only records the property so IsBoundTo can match it; the value still comes from
        /// the function.
        /// </summary>
        public FunctionAttributeDefinition<TDbItem, TRes> BindTo<TProperty>(
                                                                            System.Linq.Expressions.Expression<Func<TDbItem, TProperty>> sourcePropertyLambda)
        {
            propertyInfo = ReflectionHelper.GetPropertyInfo(sourcePropertyLambda);
            return this;
        }

        /// <inheritdoc />
        public bool IsBoundTo(PropertyInfo propertyInfoToCompare)
        {
            return propertyInfo != null && propertyInfoToCompare.Name == propertyInfo.Name;
        }
    }
}
