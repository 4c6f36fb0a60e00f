/*
 * Fluent builder for attribute definitions. Each With method and AsReturning returns TFluent, so
 * calls can be chained, and TFluent is covariant. Texts arrive as FormattableString, which keeps
 * the format and its arguments apart until the text is formatted.
 */
using System;

namespace Infrastructure.ORM.Attribute
{
    public interface IAttributeDefinitionBuilderFluent<out TFluent> : IAttributeDefinitionBuilderFluentBasic<TFluent>
    {
        TFluent WithLabel(FormattableString labelFormat);

        TFluent WithDescription(FormattableString descriptionFormat);

        TFluent WithLongLabel(FormattableString longLabelFormat);
        
        TFluent WithHelpText(FormattableString descriptionFormat);

        TFluent WithGroupLabel(FormattableString groupLabelFormat);

        TFluent WithAttributeType(AttributeType at);

        /// <summary>
        /// This overload takes AttributeDataType, so aliases such as Money or Price arrive as
        /// Currency.
        /// </summary>
        TFluent WithAttributeType(AttributeDataType unitType);

        TFluent WithVisibility(AttributeTypeVisibility visibility);

        TFluent WithPublicId(string publicId);

        TFluent AsReturning();
    }
}
