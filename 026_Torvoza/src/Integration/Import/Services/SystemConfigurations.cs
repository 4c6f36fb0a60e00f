/*
 * Serves per-discipline attribute configurations from a dictionary supplied at construction. The
 * dictionary's keys define the supported disciplines.
 */
namespace Integration.Import.Services
{
    using System;
    using System.Collections.Generic;
    using Integration.Components;
    using Integration.Components.Concepts;
    using Integration.Components.Loading;
    using Integration.Concepts;

    public class SystemConfigurations : ISystemConfigProvider
    {
        private readonly IDictionary<Discipline, IAttributeConfigurationExtended> configurations;

        public SystemConfigurations(IDictionary<Discipline, IAttributeConfigurationExtended> configurations)
        {
            this.configurations = configurations;
        }

        public IEnumerable<Discipline> SupportedDisciplines
        {
            get
            {
                return this.configurations.Keys;
            }
        }

        public IAttributeConfigurationExtended GetApplicableTo(Discipline discipline)
        {
            // ContainsKey is checked first, so a missing discipline raises
            // ArgumentOutOfRangeException carrying the discipline value rather than a
            // KeyNotFoundException from the indexer.
            if (!this.configurations.ContainsKey(discipline))
            {
                throw new ArgumentOutOfRangeException("discipline", discipline, "This MEP discipline is not supported.");
            }
            return this.configurations[discipline];
        }

        public IEnumerable<KeyValuePair<Discipline, IAttributeConfigurationExtended>> GetAll()
        {
            // The supplied dictionary itself is returned as the pair sequence, in its own
            // enumeration order.
            return this.configurations;
        }
    }
}
