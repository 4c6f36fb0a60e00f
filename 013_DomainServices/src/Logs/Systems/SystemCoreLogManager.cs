/*
 * Produces log entries for the core fields of one system. Versioned rows of Domain.System are
 * filtered by Id and read through a version builder. A domain-object analyzer compares the rows
 * across the name, number, description and guid fields and the SystemComponent relation. The
 * analyzer also supplies the full set of attribute definitions that the builder must load.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain.Services.Logs.Systems
{
	internal class SystemCoreLogManager : ILogPartDescriptor
	{
		private readonly IItemPropertyMapperFactory propertyMapperFactory;

		public SystemCoreLogManager(IItemPropertyMapperFactory propertyMapperFactory)
		{
			this.propertyMapperFactory = propertyMapperFactory;
		}

		public IEnumerable<ILogEntry> GetById(int id, ISqlExecuter executer)
		{
			// The same mapper supplies the field definitions and backs the version builder, so
			// both refer to the same mapping.
			var mapper = DbItemMapperFactory.Instance.Get<Domain.System>();
			var genMapper = new DbItemMapperVersionBuilder<Domain.System>(mapper, executer);

			var sysTexts = new[]
			{
				mapper.GetProperty(sys => sys.Name),
				mapper.GetProperty(sys => sys.Number),
				mapper.GetProperty(sys => sys.Description),
				mapper.GetProperty(sys => sys.Guid),
			};

			// Created and deleted versions get their own labels. The SystemComponent relation is
			// reported by the related item's ClassificationNumber.
			var analyzer = new DomainObjectVersionRowAnalyzer<Domain.System>(sys => sys.Id, this.propertyMapperFactory)
				.NewActionLabel(Language.GetLang("LANG_NEW_SYSTEM"))
				.DeleteActionLabel(Language.GetLang("LANG_DELETED"))
				.AnalyzeRelation(s => s.SystemComponent, o => o.ClassificationNumber)
				.Analyze(sysTexts);

			var idFilter = DbFilter.For<Domain.System>(w => w.Where(s => s.Id).IsEqualTo(id));

			// The analyzer is configured before this call because
			// GetAllDepenentAttributeDefinitions gathers the definitions from the relation and the
			// text fields registered above.
			return genMapper.GetLogEntriesCustomLoad(analyzer, analyzer.GetAllDepenentAttributeDefinitions(), idFilter);
		}
	}
}
