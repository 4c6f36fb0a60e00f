/*
 * Builds the set of tender properties that can be shown and updated. It adds every database mapper
 * property under general marks, then the dynamic specification attributes from the tender cache
 * joined on tender_id. Next it adds the tender group's related mapper. That mapper is then turned
 * into a value-options attribute listing the selectable groups.
 */
using Domain.DynGui;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using System.Linq;
using ILanguage = Languages.Language;
using AttributeDataType = Infrastructure.AttributeDataType;

namespace Domain
{
    /// <summary>
    /// Specifies mappings for updating tender information
    /// </summary>
    public class TenderPropertyMapper : ItemPropertyMapper<Tender>
    {
        public TenderPropertyMapper(IItemPropertyMapperFactory mapperFactory,
            ITenderPropertyMapperSettings settings)
            : base(mapperFactory)
        {
            AddAllPropertiesFromDbMapper(ILanguage.Get("LANG_GENERAL_MARKS"));

            var attributes = settings.TenderCache.BuildDynamicDataAttributes<Tender, TenderData>(
                (flag, group) => $"{ILanguage.Get("LANG_SPESIFICATION")} - {flag.Name}",
                "tender_id");            
            // Each dynamic attribute keeps its own group format rather than the marks group.
            foreach (AttributeDefinition attribute in attributes)
            {
                AddProperty(attribute, attribute.AttributeGroupFormat);
            }

            AddRelatedMapper(tender => tender.TenderGroup, ILanguage.Get("LANG_TENDER_GROUP"));

            // Works on the related mapper added just above. The choice list is copied with ToList
            // when the mapper is constructed, and each entry is shown by its CodeAndName.
            this.GetRelatedMapper(tender => tender.TenderGroup)
                .AsValueOptionsAttribute<Article, string>(ILanguage.Get("LANG_TENDER_GROUP"), ILanguage.Get("LANG_CODING"), true,
                   settings.TenderGroups.ToList(), x => x.CodeAndName);
        }
    }
}
