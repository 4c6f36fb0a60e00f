/*
 * Holds the columns of an update import together with the key element used to match rows to
 * existing items. The key can be given at construction or set later through SetKeyElement, but
 * GetIncludedAttributeDefinitions and Clear both dereference KeyElement, so it must be set before
 * either is called.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;

namespace Integration.Concepts.Import
{
    public sealed class UpdateConfiguration
    {
        public UpdateConfiguration(IEnumerable<ImportConfigurationElement> elements)
        {
            Elements = elements;
        }

        public UpdateConfiguration(IEnumerable<ImportConfigurationElement> elements,
            ImportConfigurationElement attributeToUseAsKeyForUpdate) : this(elements)
        {
            KeyElement = attributeToUseAsKeyForUpdate;
        }

        public ImportConfigurationElement KeyElement { get; private set; }

        public IEnumerable<ImportConfigurationElement> Elements { get; }

        /// <summary>
        /// A lazy projection that is evaluated again on each enumeration, so it always reflects
        /// Elements.
        /// </summary>
        public IEnumerable<AttributeDefinition> ElementAttributeDefinitions => Elements.Select(e => e.ImportAttribute.AttributeDefinition);

        public void SetKeyElement(ImportConfigurationElement keyElement)
        {
            KeyElement = keyElement;
        }

        public IEnumerable<AttributeDefinition> GetIncludedAttributeDefinitions()
        {
            var includedAttributeDefinitions = ElementAttributeDefinitions.ToList();
            // The key definition is appended after the element definitions; if the key is also one
            // of the elements, it appears twice.
            includedAttributeDefinitions.Add(KeyElement.ImportAttribute.AttributeDefinition);
            return includedAttributeDefinitions;
        }

        public void Clear()
        {
            // The key attribute is cleared first, then each element's attribute.
            KeyElement.ImportAttribute.Clear();
            Elements.ForEach(element => element.ImportAttribute.Clear());
        }
    }
}
