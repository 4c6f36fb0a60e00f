/*
 * In-memory configuration built from a name and a list of elements. It is always valid, has an
 * empty Type and empty error text, and returns a new empty ApplicableTo on each read. The key
 * element is the first one with Key direction, and the key definition properties are derived from
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Integration.Concepts.Configurations
{
    public class RuntimeAttributeConfiguration : IAttributeConfigurationExtended
    {
        public RuntimeAttributeConfiguration(string name, IEnumerable<IAttributeConfigurationElement> configElements)
        {
            Name = name;
            // The elements are copied into a list once, so later changes to the source sequence do
            // not affect this configuration; a null source throws ArgumentNullException.
            IReadOnlyCollection<IAttributeConfigurationElement> elements = configElements.ToList();
            Elements = elements;
        }

        public string Name { get; }

        public IEnumerable<IAttributeConfigurationElement> Elements { get; }

        DbAttributeDefinition IAttributeConfigurationExtended.GaltenixAttributeKeyDefinition
        {
            // Takes only the first database attribute of the key definition; returns null when
            // there is no key element or the key element has no Galtenix definition.
            get { return GaltenixAttributeKeyDefinition == null ? null : GaltenixAttributeKeyDefinition.ToDbAttributes().FirstOrDefault(); }
        }

        public IAttributeDefinition GaltenixAttributeKeyDefinition
        {
            get { return KeyAttributeDefinition == null ? null : KeyAttributeDefinition.GaltenixAttributeDefinition; }
        }

        public IAttributeConfigurationElement KeyAttributeDefinition
        {
            get { return Elements.FirstOrDefault(e => e.Direction == AttributeConfigurationElementDirection.Key); }
        }

        public IExternalAttributeDefinition ExternalAttributeKeyDefinition
        {
            get { return KeyAttributeDefinition == null ? null : KeyAttributeDefinition.ExternalAttributeDefinition; }
        }

        public IEnumerable<IAttributeDefinition> AllGaltenixDbAttributes
        {
            // Elements without a Galtenix definition are skipped.
            get { return Elements.Select(x => x.GaltenixAttributeDefinition).IgnoreNulls().ToList(); }
        }

        public bool IsValid
        {
            get { return true; }
        }

        public string ValidateErrorMsgs
        {
            get { return string.Empty; }
        }

        public IIdentifierCollection ApplicableTo
        {
            get { return new IdentifierCollection(new List<IIdentifier>()); }
        }

        public string Type
        {
            get { return string.Empty; }
        }

        IEnumerable<DbAttributeDefinition> IAttributeConfigurationExtended.AllGaltenixDbAttributes
        {
            // Flattens every Galtenix definition into all of its database attributes, unlike the
            // key property, which keeps only the first.
            get { return AllGaltenixDbAttributes.SelectMany(x => x.ToDbAttributes()); }
        }
    }
}
