using System;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.Syntax;
using Integration.Concepts.Import;

namespace Integration.Concepts
{
    /// <summary>
    /// Runtime copy of a configuration element bound to a resolved database attribute; the import
    /// attribute is looked up on each access rather than stored.
    /// </summary>
    public class RuntimeConfigurationElement : IAttributeConfigurationElement
    {
        private readonly Func<IAttributeDefinition, Maybe<IImportAttribute>> getImportAttribute;

        /// <param name="source">source used to create this instance. The 'values' from this instance will be 'cloned' to the runtime instance</param>
        /// <param name="newGaltenixDefinition">the new db definition to use</param>
        public RuntimeConfigurationElement(IAttributeConfigurationElement source, IAttributeDefinition newGaltenixDefinition, Func<IAttributeDefinition, Maybe<IImportAttribute>> getImportAttribute)
        {
            // May be null, in which case GaltenixImportAttribute always yields Nothing.
            this.getImportAttribute = getImportAttribute;

            Direction = source.Direction;
            GaltenixAttributeLabel = source.GaltenixAttributeLabel;
            ExternalAttributeDefinition = source.ExternalAttributeDefinition;
            ExternalAttributeId = source.ExternalAttributeId;
            ExternalAttributeLabel = source.ExternalAttributeLabel;
            // Only the database definition is replaced; direction, labels and external definition
            // are taken from the source as they stand.
            GaltenixAttributeDefinition = newGaltenixDefinition;
        }

        public AttributeConfigurationElementDirection Direction { get; }

        public string GaltenixAttributeLabel { get; }

        /// <summary>
        /// Resolved database attribute from 'GaltenixAttributeDefinition' (the id of the database attribute)
        /// If not resolved this definition will be empty
        /// </summary>
        public IAttributeDefinition GaltenixAttributeDefinition { get; }

        public Maybe<IImportAttribute> GaltenixImportAttribute
        {
            get
            {
                // Either missing piece means no import conversion, so SyncElementData falls back
                // to a plain CanSetValue/SetValue.
                if (getImportAttribute == null || GaltenixAttributeDefinition == null)
                    return Maybe<IImportAttribute>.Nothing;
                return getImportAttribute(GaltenixAttributeDefinition);
            }
        }

        public string ExternalAttributeLabel { get; }

        public IExternalAttributeDefinition ExternalAttributeDefinition { get; set; }

        public string ExternalAttributeId { get; }

        /// <summary>
        /// Keeps the same lookup function, so clones resolve import attributes the same way.
        /// </summary>
        public IAttributeConfigurationElement Clone(IAttributeDefinition newDbAttribute)
            => new RuntimeConfigurationElement(this, newDbAttribute, getImportAttribute);
    }
}
