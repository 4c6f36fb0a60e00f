/*
 * Turns a list of configuration elements into the lookups a sync needs: the database attributes
 * they map, the key element on both sides, and the select strings that load the external
 * attributes from the store. Every property is computed anew from Elements on each read, so
 * Elements has to be set before any of them is used. GetEdmiSelect joins what
 * GetIfcAttributesToLoad yields, which in turn calls each EdmExternalAttributeDefinition's select
 * builder.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.IFC.EDM;

namespace Integration.IFC.Configuration
{
    public class IfcConfiguration : IAttributeConfiguration
    {
        private readonly IItemPropertyMapper mapper;

        public IfcConfiguration(
            IItemPropertyMapper mapper,
            IDbAttributeManager dbAttributeManager)
        {
            this.mapper = mapper;
            GaltenixAttributeManager = dbAttributeManager;
        }

        public IDbAttributeManager GaltenixAttributeManager { get; }

        public string Name { get; set; }

        public IEnumerable<IAttributeConfigurationElement> Elements { get; set; }

        public IEnumerable<IAttributeDefinition> AllGaltenixDbAttributes
        {
            get
            {
                // Fetched once per read and matched against each element's definition by StringId,
                // ignoring case invariantly; an element with no matching property yields null
                // before IgnoreNulls.
                var allProperties = mapper.GetAllProperties();
                return Elements.Select(x => x.GaltenixAttributeDefinition)
                               .Select(a => allProperties.FirstOrDefault(db => string.Equals(db.StringId, a.StringId, System.StringComparison.InvariantCultureIgnoreCase)))
                               .IgnoreNulls();
            }
        }  
        
        public IAttributeDefinition GaltenixAttributeKeyDefinition
        {
            get
            {
                // No element with Direction Key, or a key element without a database definition,
                // gives null instead of a lookup.
                if (KeyAttributeDefinition == null || KeyAttributeDefinition.GaltenixAttributeDefinition == null)
                {
                    return null;
                }

                // Compares using the current culture, unlike the invariant comparison used by
                // AllGaltenixDbAttributes.
                return mapper.GetAllProperties().FirstOrDefault(x => string.Equals(x.StringId, KeyAttributeDefinition.GaltenixAttributeDefinition.StringId, System.StringComparison.CurrentCultureIgnoreCase));
            }
        }

        public IExternalAttributeDefinition ExternalAttributeKeyDefinition
        {
            get { return KeyAttributeDefinition?.ExternalAttributeDefinition; }
        }

        public IAttributeConfigurationElement KeyAttributeDefinition
        {
            get
            {
                // If several elements are marked Key, the first one in Elements wins.
                return Elements.FirstOrDefault(x => x.Direction == AttributeConfigurationElementDirection.Key);
            }
        }

        public IEnumerable<IfcAttributeToLoad> GetIfcAttributesToLoad()
        {
            // Elements whose external definition is not an EdmExternalAttributeDefinition are
            // skipped; Key is the '_ext_' alias, for example '_ext_width' for an attribute named
            // 'Width'.
            return Elements
                .Select(x => x.ExternalAttributeDefinition)
                .OfType<EdmExternalAttributeDefinition>()
                .Select(att => new IfcAttributeToLoad
                {
                    Key = att.StringId,
                    Value = att.GetEdmiSelect("")
                });
        }

        public string GetEdmiSelect()
        {
            // Selects are joined with commas; no load entries give an empty select.
            return string.Join(", ", GetIfcAttributesToLoad().Select(x => x.Value));
        }
    }
}
