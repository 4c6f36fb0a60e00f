/*
 * Builds the log of a system's own data for one system id. A domain object analyzer is set up with
 * labels for new and deleted systems, a relation to system components by classification number,
 * and four string attributes. It is then handed to the version builder together with a filter on
 * the system id.
 */
namespace Domain.Services.Log.Systems {
    using global::System.Collections.Generic;
    using Infrastructure.Data;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.ORM.Filter;
    using Infrastructure.ORM.Property.Mapper;
    using Torvoza.Galtenix.Language;

    public class SystemCoreLogManager : ILogPartDescriptor {
        private readonly IItemPropertyMapperFactory propertyMapperFactory;

        public SystemCoreLogManager(IItemPropertyMapperFactory propertyMapperFactory) {
            this.propertyMapperFactory = propertyMapperFactory;
        }

        public IEnumerable<ILogEntry> GetById(int id, ISqlExecuter executer) {
            // Within this namespace the simple name System resolves to the domain type, which is
            // why framework namespaces are imported via global::.
            var itemMapper = DbItemMapperManager.GetInstance<System>();
            var builder = new DbItemMapperVersionBuilder<System>(itemMapper, executer);

            var dependentAttributeDefinitions = new DbAttributeDefinition[] {
                itemMapper.GetProperty<string>(x => x.Name),
                itemMapper.GetProperty<string>(x => x.Number),
                itemMapper.GetProperty<string>(x => x.Description),
                itemMapper.GetProperty<string>(x => x.Guid)
            };

            var analyzer =
                new DomainObjectVersionRowAnalyzer<System>(sys => sys.Id, this.propertyMapperFactory)
                    .NewActionLabel(Language.GetLang("LANG_NEW_SYSTEM"))
                    .DeleteActionLabel(Language.GetLang("LANG_DELETED"))
                    .AnalyzeRelation(s => s.SystemComponent, o => o.ClassificationNumber)
                    .Analyze(dependentAttributeDefinitions);

            var filter = DbFilter.For<System>(w => w.Where(s => s.Id).IsEqualTo(id));

            // The builder gets the analyzer's full list of dependent definitions, not only the
            // local array.
            return builder.GetLogEntriesCustomLoad(analyzer, analyzer.GetAllDepenentAttributeDefinitions(), filter);
        }
    }
}
