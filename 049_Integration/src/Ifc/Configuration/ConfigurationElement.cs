/*
 * Holds one mapping row of an IFC attribute configuration: the direction, the labels, the ids and
 * definitions on both sides, and flags for read-only and attribute creation. The import attribute
 * is never stored. It is looked up from BasicImportAttributeProvider each time it is read, and
 * Clone passes that same lookup to a RuntimeConfigurationElement built with a replacement
 * definition.
 */
using Infrastructure.ORM;
using Infrastructure.Syntax;
using Integration.Concepts;
using Domain;
using Integration.Concepts.Configurations;
using Integration.Concepts.Import;
using Integration.Desktop;

namespace Integration.Ifc.Configuration
{
    public class ConfigurationElement : IAttributeConfigurationElement
    {
        public AttributeConfigurationElementDirection Direction { get; set; }
        public string GaltenixAttributeLabel { get; set; }
        public IAttributeDefinition GaltenixAttributeDefinition { get; set; }
        /// <summary>
        /// This is recomputed on every get, so it follows any later change to the definition, and
        /// the provider's result is wrapped in a Maybe by AThingOrNull.
        /// </summary>
        public Maybe<IImportAttribute> GaltenixImportAttribute
        {
            get { return GetImportAttribute(GaltenixAttributeDefinition); }
        }

        public string ExternalAttributeLabel { get; set; }
        public IExternalAttributeDefinition ExternalAttributeDefinition { get; set; }

        public string ExternalAttributeId { get; set; }
        public string GaltenixAttributeId { get; set; }

        public bool ExternalSystemSupportsAttributeCreation { get; set; }
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// The private lookup is handed over as a delegate, so the copy resolves its import
        /// attribute the same way this element does.
        /// </summary>
        public IAttributeConfigurationElement Clone(IAttributeDefinition newDbAttribute)
        {
            return new RuntimeConfigurationElement(this, newDbAttribute, GetImportAttribute);
        }

        private Maybe<IImportAttribute> GetImportAttribute(IAttributeDefinition galtenixAttributeDefinition)
        {
            return Maybe.AThingOrNull<IImportAttribute>(BasicImportAttributeProvider.GetBasicImportAttributeFor(galtenixAttributeDefinition));
        }
    }
}
