/*
 * Holds one loaded planned system: its native domain object, its external ID, a description, and a
 * key for each discipline. GetKey reads the dictionary assigned through Keys, so Keys must be set
 * before GetKey is called.
 */
using System.Collections.Generic;
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Planned
{
    public class PlannedSystemContainer : IPlannedSystemContainer
    {
        private Dictionary<Concepts.Discipline, Concepts.PlannedSystemKey> keys;

        public Domain.System Native { get; set; }

        public PlannedSystemExtId ExtID { get; set; }

        public Concepts.PlannedSystemKey GetKey(Concepts.Discipline discipline)
        {
            // An unknown discipline yields PlannedSystemKey.Empty instead of throwing.
            if (!this.keys.ContainsKey(discipline)) return Concepts.PlannedSystemKey.Empty;
            return this.keys[discipline];
        }

        public Dictionary<Discipline, PlannedSystemKey> Keys {
            set
            {
                this.keys = value;
            }

        }

        public string Description { get; set; }
    }
}
