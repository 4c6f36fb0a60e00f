/*
 * Produces log entries for one product's fixed columns and for its related article, manufacturer,
 * supplier and responsibility records. GetById picks the product columns to trace and adds Price
 * only for users allowed to see it. It then sets up a row analyzer with localized new and deleted
 * labels and the related fields to follow. Finally a version builder loads the history rows for
 * the product id and passes them to that analyzer.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services.Logs.Products
{
    /// <summary>
    ///     Read static (not dynamics) product attributes and associated entities attributes.
    /// </summary>
    internal class ProductCoreLogManager : ILogPartDescriptor
    {
        private readonly IItemPropertyMapperFactory propertyMapperFactory;
        /// <summary>
        /// Checked on each GetById call to decide whether Price is traced.
        /// </summary>
        private readonly IUserPermission user;

        public ProductCoreLogManager(IUserPermission user, IItemPropertyMapperFactory propertyMapperFactory)
        {
            this.user                 = user;
            this.propertyMapperFactory = propertyMapperFactory;
        }

        public IEnumerable<ILogEntry> GetById(int id, ISqlExecuter executer)
        {
            // The row mapper comes from the shared DbItemMapperFactory.Instance. The injected
            // propertyMapperFactory is only passed to the analyzer.
            var mapper    = DbItemMapperFactory.Instance.Get<Product>();
            var builder = new DbItemMapperVersionBuilder<Product>(mapper, executer);
            var tracingAttributes = new[]
            {
                mapper.GetProperty(x => x.Name),
                mapper.GetProperty(x => x.Number),
                mapper.GetProperty(x => x.ModelNumber),
                mapper.GetProperty(x => x.Make),
                mapper.GetProperty(x => x.Comment),
                mapper.GetProperty(x => x.Currency)
            }.ToList();

            // Without this permission Price is not among the traced attributes, so the log shows
            // no price changes to that user.
            if (user.CanSeePrice)
            {
                tracingAttributes.Add(mapper.GetProperty(x => x.Price));
            }

            // Sys.Id identifies the row. Each relation is traced through the fields listed for it,
            // for example Article through Number, BimId, ClassificationNumber and Name, and
            // Analyze then adds the product's own traced columns.
            var analyzer = new DomainObjectVersionRowAnalyzer<Product>(sys => sys.Id, propertyMapperFactory).
                NewActionLabel(Languages.Language.GetLang("LANG_NEW_PRODUCT")).DeleteActionLabel(Languages.Language.GetLang("LANG_DELETED")).
                AnalyzeRelation(s => s.Article, o => o.Number, o => o.BimId, o => o.ClassificationNumber, o => o.Name).
                AnalyzeRelation(s => s.Manufacturer, f => f.Name).
                AnalyzeRelation(s => s.Supplier, f => f.Name).
                AnalyzeRelation(p => p.Responsibility, r => r.Code, r => r.Name).
                Analyze(tracingAttributes);

            // load tracing relevant attributes by their attribute definition from database
            return builder.GetLogEntriesCustomLoad(analyzer, analyzer.GetAllDepenentAttributeDefinitions(),                
                           DbFilter.For<Product>(w => w.Where(x => x.Id).IsEqualTo(id)));

        }
    }
}
