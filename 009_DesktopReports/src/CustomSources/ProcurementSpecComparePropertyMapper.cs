/*
 * Builds the properties that reports can offer for ProcurementSpecCompare items. It first adds
 * every property from the item's database mapper under the localized general caption. It then adds
 * the related Article, Supplier and Product mappers, each under its own localized caption.
 */
using Infrastructure.ORM.Property.Mapper;
using Languages;
using Article = Domain.Article;
using Firm = Domain.Firm;
using Product = Domain.Product;

namespace Desktop.Reports.CustomSources
{
    class ProcurementSpecComparePropertyMapper : Infrastructure.ORM.ItemPropertyMapper<ProcurementSpecCompare>
    {
        public ProcurementSpecComparePropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            AddAllPropertiesFromDbMapper(Language.Get("LANG_GENERAL"));
            AddRelatedMapper(x => x.Article, Language.Get("LANG_ARTICLE"));
            AddRelatedMapper(x => x.Supplier, Language.Get("LANG_SUPPLIER"));
            AddRelatedMapper(x => x.Product, Language.Get("LANG_OFFERED_ARTICLE"));
        }
    }
}
