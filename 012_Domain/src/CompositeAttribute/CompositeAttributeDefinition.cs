/*
 * Exposes a stored composite attribute as a read-only string attribute whose value comes from
 * formatting the Picture with the values of other item properties. The constructor sets the
 * display metadata at once but defers resolving the columns to a lazily built function definition.
 * GetValue, DependentDefinitions, IsLoaded and ToDbAttributes all read through that function
 * definition. The dependent definitions it reports are what an item must have loaded before the
 * value can be computed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Domain.CompositeAttributes
{

    using Infrastructure;
    using Infrastructure.Extensions;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.ORM.Property.Mapper;
    using Torvoza.Galtenix.Language;

    public class CompositeAttributeDefinition<TItem> : AttributeDefinition, IHasDependentDbAttributeDefinitions, IGetValueThroughDefinition
        where TItem : DbParametricItem
    {
        /// <summary>
        /// Built on first use, so the column ids are looked up in the mapper as it stands then, not
        /// when this object is constructed.
        /// </summary>
        private readonly Lazy<FunctionAttributeDefinition<TItem, string>> functionalAttribute;

        /// <summary>
        /// The id becomes the string id, e.g. Id 7 gives "composite_7", which the lazy builder
        /// reuses through StringId.
        /// </summary>
        public CompositeAttributeDefinition(IItemPropertyMapper mapper, CompositeAttribute compositeAttribute)
            : base(string.Format("composite_{0}", compositeAttribute.Id))
        {
            this.IsReadOnly = true;
            this.LabelFormat = compositeAttribute.Name.ToFormattableOrEmpty();
            this.AttributeType = AttributeType.CreateFromSystemType(typeof(string));
            this.HelpTextFormat = compositeAttribute.Tooltip.ToFormattableOrEmpty();
            this.AttributeGroupFormat = compositeAttribute.GroupName.ToFormattableOrEmpty();

            this.functionalAttribute = new Lazy<FunctionAttributeDefinition<TItem, string>>(() =>
                CompositeAttributeDefinition<TItem>.BuildCompositeAttribute(
                    this.StringId,
                    mapper,
                    compositeAttribute));
        }

        public IEnumerable<DbAttributeDefinition> DependentDefinitions
        {
            get { return this.functionalAttribute.Value.DependentDefinitions; }
        }

        /// <summary>
        /// Throws InvalidCastException when the item is not a TItem.
        /// </summary>
        public object GetValue(DbParametricItem forItem)
        {
            TItem item = (TItem)forItem;
            return this.functionalAttribute.Value.GetValue(item);
        }

        public bool IsLoaded(DbParametricItem forItem)
        {
            // True only when the item already holds every dependent attribute; with no dependents
            // it is true.
            return this.DependentDefinitions.All(forItem.HasAttribute);
        }

        public override IEnumerable<DbAttributeDefinition> ToDbAttributes()
        {
            return this.DependentDefinitions.ToList();
        }

        private static FunctionAttributeDefinition<TItem, string> BuildCompositeAttribute(string stringId, IItemPropertyMapper itemPropertyMapper, CompositeAttribute compositeAttribute)
        {
            AttributeDefinition attributeDefinition;
            Func<TItem, string> func;
            var attributeDefinitions = new List<AttributeDefinition>();

            // Every column must resolve; if any one does not, the value becomes a localized error
            // text and the dependency list stays empty.
            if (compositeAttribute.Columns
                    .All(c => itemPropertyMapper.TryGetPropertyRecursiveById(c, out attributeDefinition)))
            {
                attributeDefinitions = compositeAttribute.Columns
                    .Select(c => itemPropertyMapper.GetPropertyRecursiveById(c))
                    .ToList();

                var attributeDefinitionsCopy = attributeDefinitions;

                func = item =>
                {
                    object[] parameters = attributeDefinitionsCopy.Select(d => item.GetValue(d)).ToArray();

                    // Returns empty when every value is null or an empty string, e.g. (null, "")
                    // gives "" while (null, 5) is formatted; with no columns the result is also
                    // empty.
                    if (!parameters.Any(v => v is string && !string.IsNullOrEmpty((string)v) || !(v is string) && v != null))
                    {
                        return string.Empty;
                    }

                    try
                    {
                        return compositeAttribute.Picture.FormatWith(parameters).UrlEncodeIfValidUri();
                    }
                    catch (Exception ex)
                    {
                        // A formatting failure becomes the attribute's displayed value instead of
                        // propagating.
                        return ex.Message;
                    }
                };
            }
            else
            {
                func = item => Language.GetLang("LANG_ERROR_UNABLE_TO_FIND_DEPENDENT_ATTRIBUTE");
            }

            return new FunctionAttributeDefinition<TItem, string>(
                stringId,
                compositeAttribute.Name.ToFormattableOrEmpty(),
                func,
                attributeDefinitions,
                null);
        }
    }
}
