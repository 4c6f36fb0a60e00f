/*
 * Adds convenience overloads to the attribute definition builder's fluent interface. The Constant
 * variants look up text through Language.Get and pass it to the builder's matching setter. The
 * string and attribute-based label overloads first convert with ToFormattableOrEmpty. Each returns
 * whatever the builder's method returns, so the calls chain.
 */
using Infrastructure.Extensions;
using Languages;
using System;

namespace Infrastructure.ORM.Attribute
{
    public static class AttributeDefinitionBuilderFluentExtensions
    {
        public static TFluent WithLabelConstant<TFluent>(this IAttributeDefinitionBuilderFluent<TFluent> self, string labelConstant)
        {
            return self.WithLabel(Language.Get(labelConstant));
        }

        public static TFluent WithLabel<TFluent>(this IAttributeDefinitionBuilderFluent<TFluent> self, IAttributeDefinition otherAttribute)
        {
            // Reuses otherAttribute's Label, converted the same way as a plain string label.
            return self.WithLabel(otherAttribute.Label.ToFormattableOrEmpty());
        }

        /// <summary>
        /// A label already translated (an interpolated label still goes to the builder's own WithLabel).
        /// </summary>
        public static TFluent WithLabel<TFluent>(this IAttributeDefinitionBuilderFluent<TFluent> self, string label)
        {
            return self.WithLabel(label.ToFormattableOrEmpty());
        }

        public static TFluent WithDescriptionConstant<TFluent>(this IAttributeDefinitionBuilderFluent<TFluent> self, string labelConstant)
        {
            return self.WithDescription(Language.Get(labelConstant));
        }
        public static TFluent WithLongLabelConstant<TFluent>(this IAttributeDefinitionBuilderFluent<TFluent> self, string longLabelConstant)
        {
            return self.WithLongLabel(Language.Get(longLabelConstant));
        }

        public static TFluent WithHelpTextConstant<TFluent>(this IAttributeDefinitionBuilderFluent<TFluent> self, string labelConstant)
        {
            return self.WithHelpText(Language.Get(labelConstant));
        }

        public static TFluent WithGroupLabelConstant<TFluent>(this IAttributeDefinitionBuilderFluent<TFluent> self, string labelConstant)
        {
            return self.WithGroupLabel(Language.Get(labelConstant));
        }
    }
}
