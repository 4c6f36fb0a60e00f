/*
 * Pairs a source attribute configuration element with a target one and gives each side a display
 * label. Each label is taken from the element's external definition when one is set, and otherwise
 * from its Galtenix definition.
 */
using Integration.Concepts;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class AttributeConfigurationElementMatch
    {
        public AttributeConfigurationElementMatch(IAttributeConfigurationElement sourceElement, IAttributeConfigurationElement targetElement)
        {
            SourceElement = sourceElement;
            TargetElement = targetElement;
        }

        /// <summary>
        /// Both elements are set only by the constructor and are not checked for null, so the label
        /// properties expect both to be present.
        /// </summary>
        public IAttributeConfigurationElement SourceElement { get; private set; }

        public IAttributeConfigurationElement TargetElement { get; private set; }

        /// <summary>
        /// Prefers the external definition's label and falls back to the Galtenix definition when
        /// there is no external one.
        /// </summary>
        public string SourceDefinitionLabel=>
            SourceElement.ExternalAttributeDefinition != null ? SourceElement.ExternalAttributeDefinition.Label : SourceElement.GaltenixAttributeDefinition.Label;

        /// <summary>
        /// Uses the same fallback as the source label, applied to the target element.
        /// </summary>
        public string TargetDefinitionLabel=>
            TargetElement.ExternalAttributeDefinition != null ? TargetElement.ExternalAttributeDefinition.Label : TargetElement.GaltenixAttributeDefinition.Label;
    }
}
