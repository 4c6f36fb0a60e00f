/*
 * Shared article setup for IFC configuration containers. It maps three lowercase source keys to
 * Article attribute definitions and treats the BimID source attribute as the key. Subclasses
 * supply only the configuration element name and whether the articles are type-based.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.IFC.Configuration;
using System.Linq.Expressions;

namespace Integration.IFC.Articles.Configuration
{
    public abstract class IfcArticleConfigurationContainer : IfcConfigurationContainer<Article>
    {
        protected IfcArticleConfigurationContainer(IfcSourceConfiguration configuration, IDbAttributeManager dbAttributeManager, ItemPropertyMapper<Article> mapper) : base(configuration, dbAttributeManager, mapper)
        {
        }

        /// <summary>
        /// A new dictionary is built on each read. The "bimid" entry is whichever mapped property
        /// has StringId "bim_key", or null if there is none. Add would throw on a repeated key, but
        /// the three keys here are distinct.
        /// </summary>
        protected override Dictionary<string, IAttributeDefinition> GaltenixAttributesMap
        {
            get
            {
                var dict = new Dictionary<string, IAttributeDefinition>();
                dict.Add("bimid", Mapper.GetAllProperties().FirstOrDefault(x => x.StringId == "bim_key"));
                dict.Add("name", Mapper.GetProperty(x => x.Name));
                dict.Add("articlenumber", Mapper.GetProperty(x => x.Number));
                return dict;
            }
        }

        /// <summary>
        /// The comparison ignores case, so "BimID", "bimid" and "BIMID" all count as the key
        /// attribute.
        /// </summary>
        protected override bool IsKeyAttribute(IfcSourceConfigurationAttribute x)
        {
            return string.Equals(x.AttributeName, "BimID", System.StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
