/*
 * An in-memory attribute configuration built from a list of elements. The key and the attribute
 * lists are recomputed from Elements on each access. The explicit interface members convert the
 * Galtenix definitions into DbAttributeDefinition values.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.Addins.Syncing
{
    public class RuntimeAttributeConfiguration : IAttributeConfigurationExtended
    {
        public RuntimeAttributeConfiguration(string name, IEnumerable<IAttributeConfigurationElement> configElements)
        {
            Name = name;
            // ToList copies the elements, so later changes to the caller's sequence do not affect
            // this configuration.
            var elementsCollection = configElements.ToList();
            Elements = elementsCollection;
        }

        public string Name { get; }
        public IEnumerable<IAttributeConfigurationElement> Elements { get; }

        /// <summary>
        /// The first db attribute of the key definition; null when there is no key element or the
        /// key has no Galtenix definition.
        /// </summary>
        DbAttributeDefinition IAttributeConfigurationExtended.GaltenixAttributeKeyDefinition
        {
            get
            {
                return GaltenixAttributeKeyDefinition == null
                    ? null
                    : GaltenixAttributeKeyDefinition.ToDbAttributes().FirstOrDefault();
            }
        }

        public IAttributeDefinition GaltenixAttributeKeyDefinition
        {
            get { return KeyAttributeDefinition == null ? null : KeyAttributeDefinition.GaltenixAttributeDefinition; }
        }

        public IAttributeConfigurationElement KeyAttributeDefinition
        {
            // The key is the first KeyToGaltenix element; further ones are ignored.
            get { return Elements.FirstOrDefault(e => e.Direction == AttributeConfigurationElementDirection.KeyToGaltenix); }
        }

        public IExternalAttributeDefinition ExternalAttributeKeyDefinition
        {
            get { return KeyAttributeDefinition == null ? null : KeyAttributeDefinition.ExternalAttributeDefinition; }
        }

        IEnumerable<DbAttributeDefinition> IAttributeConfigurationExtended.AllGaltenixDbAttributes
        {
            // Flattens every Galtenix definition into its db attributes, keeping their order.
            get { return AllGaltenixDbAttributes.SelectMany(x => x.ToDbAttributes()); }
        }

        public IEnumerable<IAttributeDefinition> AllGaltenixDbAttributes
        {
            // Elements without a Galtenix definition are skipped.
            get { return Elements.Select(x => x.GaltenixAttributeDefinition).IgnoreNulls().ToList(); }
        }
    }
}
