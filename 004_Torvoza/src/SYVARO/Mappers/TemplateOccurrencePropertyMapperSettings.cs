/*
 * Provides template occurrence property mapping with the occurrence owners and occurrence
 * priorities from the current project's cache. It returns the lists as the cache gives them, on
 * every access.
 */
using Domain;
using Torvoza.Galtenix.Classes;
using System.Collections.Generic;

namespace SYVARO.Mappers {
    public class TemplateOccurrencePropertyMapperSettings : ITemplateOccurrencePropertyMapperSettings {
        public IList<OccurrenceOwner> OccurrenceOwners {
            get {
                return ProjectBase.CurrentInstance.Cache.Items<OccurrenceOwner>();
            }
        }

        public IList<OccurrencePriority> OccurrencePriorities {
            get {
                return ProjectBase.CurrentInstance.Cache.Items<OccurrencePriority>();
            }
        }
    }
}
