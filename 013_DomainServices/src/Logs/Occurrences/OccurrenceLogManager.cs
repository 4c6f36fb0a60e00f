/*
 * Gathers the log of one occurrence from several sources chosen by option flags and merges them
 * into one list, newest first. Core data and copy history, the dynamic-GUI data in
 * log_occurrence_data, system and primary system memberships, and classification membership each
 * come from their own descriptor. GetAll enables every group.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Domain.DynGui;
using Domain.Services.Logs.Systems;
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain.Services.Logs.Occurrences {
  public class OccurrenceLogManager
  {
	  private readonly Func<WindowCache> dynGuiCache;
	  private readonly IItemPropertyMapperFactory propertyMapperFactory;
	  

	  public OccurrenceLogManager(Func<WindowCache> dynGuiCache, IItemPropertyMapperFactory propertyMapperFactory)
	  {
		  this.dynGuiCache = dynGuiCache;
		  this.propertyMapperFactory = propertyMapperFactory;
	  }

	  public IEnumerable<ILogEntry> GetLogsForOccurrenceId(int occurrenceId, ISqlExecuter executer, OccurrenceLogManagerGetLogOptions options) {
		  var logPartDescriptionManagers = new List<ILogPartDescriptor>();

		  if (options.GetAll || options.GetCore) {
			  logPartDescriptionManagers.Add(new OccurrenceCoreLogManager(propertyMapperFactory));
			  // The core option adds two sources: the field-change history and the copy log.
			  logPartDescriptionManagers.Add(new OccurrenceCopiedLogForOccurrenceManager());
		  }
		  if (options.GetAll || options.GetDynGui) {
			  // The window cache delegate is called only when this group is requested.
			  logPartDescriptionManagers.Add(new LegacyLogRelationAnalyzer(dynGuiCache(), "occurrence_id", "log_occurrence_data"));
		  }
		  if (options.GetAll || options.GetSystemMemberships) {
			  logPartDescriptionManagers.Add(new SystemMembershipsLogForOccurrenceManager());
			  logPartDescriptionManagers.Add(new PrimarySystemMembershipsLogForOccurrenceManager());
		  }

		  if (options.GetAll || options.GetClassificationMembership) {
			  logPartDescriptionManagers.Add(new OccurrenceClassificationMembershipLogManager());
		  }

		  // Entries from all sources are flattened, sorted by time descending, then by action and
		  // field, and materialized; with no flag set the result is empty.
		  return logPartDescriptionManagers.SelectMany(lm => lm.GetById(occurrenceId, executer)).OrderByDescending(
			  l => l.Time).ThenBy(l => l.Action).ThenBy(l => l.Field).ToList();
	  }

  }


	public class OccurrenceLogManagerGetLogOptions
	{
		public bool GetAll { get; set; }
		public bool GetCore { get; set; }
		public bool GetDynGui { get; set; }
		public bool GetClassificationMembership { get; set; }
		public bool GetSystemMemberships { get; set; }
	}
}
