/*
 * Wraps a set of configuration elements and resolves the key element and the attribute definitions
 * against the property mapper. Elements must be assigned before any derived property is read,
 * because each of them enumerates it. The key element is the first one whose Direction is Key, and
 * both key getters build on it. Each read re-queries the mapper and matches definitions to its
 * properties by StringId, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
namespace Integration.Ifc.Configuration
{
    public class IfcConfiguration : IAttributeConfiguration
    {
        private readonly IItemPropertyMapper mapper;

        public IfcConfiguration(IItemPropertyMapper mapper)
        {
            this.mapper = mapper;
        }

        public string Name { get; set; }
        public IEnumerable<IAttributeConfigurationElement> Elements { get; set; }


        /// <summary>
        /// Elements whose StringId has no matching mapper property are dropped by IgnoreNulls, so
        /// the result can be shorter than Elements.
        /// </summary>
        public IEnumerable<IAttributeDefinition> AllGaltenixDbAttributes
        {
            get
            {
                var allProperties = mapper.GetAllProperties();

                return
                    Elements.Select(x => x.GaltenixAttributeDefinition)
                        .Select(
                            a =>
                                allProperties.FirstOrDefault(
                                    db => string.Equals(db.StringId, a.StringId, StringComparison.OrdinalIgnoreCase)))
                        .IgnoreNulls();
            }
        }

        /// <summary>
        /// Returns null when there is no key element or when it has no definition. The match here
        /// ignores case under the current culture, whereas AllGaltenixDbAttributes uses an ordinal
        /// comparison.
        /// </summary>
        public IAttributeDefinition GaltenixAttributeKeyDefinition
        {
            get
            {
                if (KeyAttributeDefinition == null || KeyAttributeDefinition.GaltenixAttributeDefinition == null)
                    return null;

                return mapper.GetAllProperties().FirstOrDefault(x => string.Equals(x.StringId, KeyAttributeDefinition.GaltenixAttributeDefinition.StringId, StringComparison.CurrentCultureIgnoreCase));
            }
        }

        /// <summary>
        /// Null when no element has Direction Key.
        /// </summary>
        public IExternalAttributeDefinition ExternalAttributeKeyDefinition => KeyAttributeDefinition?.ExternalAttributeDefinition;

        public IAttributeConfigurationElement KeyAttributeDefinition
        {
            get
            {
                return
                    Elements.FirstOrDefault(
                        x => x.Direction == AttributeConfigurationElementDirection.Key);
            }
        }
    }
}
