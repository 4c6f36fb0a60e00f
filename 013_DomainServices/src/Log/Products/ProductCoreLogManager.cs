/*
 * Builds the change log for a product's core fields. The product's version rows are loaded and
 * passed to an analyzer. It labels creations and deletions, compares a fixed set of scalar
 * attributes, and describes related article, manufacturer, supplier and responsibility records by
 * their chosen fields. The result is the log entries for the single product with the given id.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using LG = Torvoza.Galtenix.Language.Language;

namespace Domain.Services.Log.Products
{
    public class ProductCoreLogManager : ILogPartDescriptor
    {
        private readonly IItemPropertyMapperFactory propertyMapperFactory;

        public ProductCoreLogManager(IItemPropertyMapperFactory propertyMapperFactory)
        {
            this.propertyMapperFactory = propertyMapperFactory;
        }

        public IEnumerable<ILogEntry> GetById(int id, ISqlExecuter executer)
        {
            // The mapper comes from the shared mapper manager. The version builder runs its
            // queries through the caller's executer.
            DbItemMapper<Product> productMapper = DbItemMapperManager.GetInstance<Product>();
            DbItemMapperVersionBuilder<Product> builder = new DbItemMapperVersionBuilder<Product>(productMapper, executer);
            // Only these seven scalar product attributes are compared between versions. A change
            // to any other column produces no entry here.
            DbAttributeDefinition[] coreAttributeDefs =
                                          {
                                              productMapper.GetProperty<string>(x => x.Name),
                                              productMapper.GetProperty<string>(x => x.Number),
                                              productMapper.GetProperty<decimal>(x => x.Price),
                                              productMapper.GetProperty<string>(x => x.ModelNumber),
                                              productMapper.GetProperty<string>(x => x.Make),
                                              productMapper.GetProperty<string>(x => x.Comment),
                                              productMapper.GetProperty<string>(x => x.Currency)
                                          };
            // Versions are grouped by product Id. Each AnalyzeRelation names the related object
            // and the fields used to describe it in the log, so an article change is shown by its
            // number, BIM id, classification number and name.
            DomainObjectVersionRowAnalyzer<Product> analyzer = new DomainObjectVersionRowAnalyzer<Product>(sys => sys.Id, propertyMapperFactory)
                                                                   .NewActionLabel(LG.GetLang("LANG_NEW_PRODUCT"))
                                                                   .DeleteActionLabel(LG.GetLang("LANG_DELETED"))
                                                                   .AnalyzeRelation(s => s.Article, o => o.Number, o => o.BimId, o => o.ClassificationNumber, o => o.Name)
                                                                   .AnalyzeRelation(s => s.Manufacturer, f => f.Name)
                                                                   .AnalyzeRelation(s => s.Supplier, f => f.Name)
                                                                   .AnalyzeRelation(s => s.Responsibility, r => r.Code, r => r.Name)
                                                                   .Analyze(coreAttributeDefs);
            // The filter limits the version rows to the requested product.
            DbFilter productFilter = DbFilter.For<Product>(w => w.Where(x => x.Id).IsEqualTo(id));
            // The builder loads every attribute the analyzer depends on, including the relation
            // fields, not only the core definitions.
            return builder.GetLogEntriesCustomLoad(analyzer, analyzer.GetAllDepenentAttributeDefinitions(), productFilter);
        }
    }
}
