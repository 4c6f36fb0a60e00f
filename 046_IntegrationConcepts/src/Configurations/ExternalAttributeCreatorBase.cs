/*
 * Base for creators that build configuration elements for a Galtenix attribute. Subclasses
 * implement CreateExternalAttribute and use CreateConfigurationElement, which picks the element
 * type from the attribute id prefix, attaches the Galtenix definition, label and import lookup,
 * and sets the configuration id. GetStringIdForAttribute is the hook for changing the id stored on
 * the element.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Integration.Concepts.Import;
using Integration.Concepts.Syncing;

namespace Integration.Concepts.Configurations
{
    public abstract class ExternalAttributeCreatorBase : IExternalAttributeCreator
    {
        protected ExternalAttributeCreatorBase(IConfigurationAttributeDefinitionManager galtenixConfigAttributeManager)
        {
            GaltenixConfigAttributeManager = galtenixConfigAttributeManager;
        }

        public string Description { get; protected set; }
        protected IConfigurationAttributeDefinitionManager GaltenixConfigAttributeManager { get; }

        public abstract IAttributeConfigurationElement CreateExternalAttribute(IAttributeDescriptor galtenixAttribute, int configId);

        protected IAttributeConfigurationElement CreateConfigurationElement(IAttributeDefinition forGaltenixAttribute, int configId)
        {
            AttributeConfigurationElement element;

            // Prefixes are compared ordinally: an id starting with dyn_rfp_ gives an Rds element,
            // dyn_article_ gives an article element, and anything else or a null attribute gives a
            // plain element; with a null attribute only Configuration is set.
            if (forGaltenixAttribute != null && forGaltenixAttribute.StringId.StartsWith("dyn_rfp_", System.StringComparison.Ordinal)) element = new AttributeConfigurationRdsElement();
            else if (forGaltenixAttribute != null && forGaltenixAttribute.StringId.StartsWith("dyn_article_", System.StringComparison.Ordinal)) element = new AttributeConfigurationArticleElement();
            else element = new AttributeConfigurationElement();
            if (forGaltenixAttribute != null) SetGaltenixAttributeToNewElement(forGaltenixAttribute, element);

            element.Configuration = configId;
            return element;
        }

        protected virtual string GetStringIdForAttribute(IAttributeDefinition attributeDefinition)
        {
            return attributeDefinition.StringId;
        }

        private void SetGaltenixAttributeToNewElement(IAttributeDefinition attributeDefinition, IAttributeConfigurationElement element)
        {
            var idToSet = GetStringIdForAttribute(attributeDefinition);
            // The descriptor is looked up by the raw StringId, not the possibly overridden id;
            // without a manager or a descriptor the definition's own label is used.
            var label = GaltenixConfigAttributeManager?.GetAttributeDescriptorForId(attributeDefinition.StringId)?.Label ?? attributeDefinition.Label;

            SetGaltenixAttributeDefinition(element, attributeDefinition, label, idToSet);
        }

        private void SetGaltenixAttributeDefinition(IAttributeConfigurationElement elementToSetAt, IAttributeDefinition attributeDefinition, string label, string idToSet)
        {
            if (elementToSetAt is AttributeConfigurationElement element)
            {
                // The lookup ignores its argument, always uses the captured definition, and
                // returns Nothing when no manager is set. For Rds elements the override casts the
                // definition to AttributeDefinition.
                element.SetGaltenixAttributeDefinition(attributeDefinition, label, (sourceAttribute) => attributeDefinition == null || GaltenixConfigAttributeManager == null ? Maybe<IImportAttribute>.Nothing : GaltenixConfigAttributeManager.GetImportAttribute(attributeDefinition), idToSet);
            }
        }
    }
}
