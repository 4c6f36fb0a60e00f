/*
 * Supplies the persisted attribute configuration for each MEP discipline from a dictionary given
 * at construction. The dictionary's keys define which disciplines count as supported.
 */
using System;
using System.Collections.Generic;
using Integration.Components.Concepts;
using Integration.Components.Loading;
using Torvoza.Galtenix.Addins.Classes;

namespace Integration.Import.Services
{
	public class SystemConfigurations : ISystemConfigProvider
	{
		private readonly IDictionary<Discipline, IAttributeConfigurationPersisted> configurations;

		public SystemConfigurations(IDictionary<Discipline, IAttributeConfigurationPersisted> configurations)
		{
			this.configurations = configurations;
		}

		public IEnumerable<Discipline> SupportedDisciplines
		{
			get { return configurations.Keys; }
		}

		public IAttributeConfigurationPersisted GetApplicableTo(Discipline discipline)
		{
			// An unknown discipline raises ArgumentOutOfRangeException carrying the rejected
			// value, instead of a KeyNotFoundException from the indexer.
			if (!configurations.ContainsKey(discipline))
				throw new ArgumentOutOfRangeException("discipline", discipline, "This MEP discipline is not supported.");

			return configurations[discipline];
		}

		public IEnumerable<KeyValuePair<Discipline, IAttributeConfigurationPersisted>> GetAll()
		{
			// Hands back the dictionary itself as its key-value pairs, without copying.
			return configurations;
		}
	}
}
