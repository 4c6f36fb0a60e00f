using System.Collections.Generic;
using Infrastructure.ORM;

namespace Integration.Concepts
{
    /// <summary>
    /// A named set of attribute mappings. It exposes the key pair on both sides, Galtenix and
    /// external.
    /// </summary>
    public interface IAttributeConfiguration
    {
        string Name { get; }

        IEnumerable<IAttributeConfigurationElement> Elements { get; }

        IAttributeDefinition GaltenixAttributeKeyDefinition { get; }

        /// <summary>
        /// This is the whole element for the key. GaltenixAttributeKeyDefinition and
        /// ExternalAttributeKeyDefinition give its two definitions.
        /// </summary>
        IAttributeConfigurationElement KeyAttributeDefinition { get; }

        IExternalAttributeDefinition ExternalAttributeKeyDefinition { get; }

        IEnumerable<IAttributeDefinition> AllGaltenixDbAttributes { get; }
    }
}
