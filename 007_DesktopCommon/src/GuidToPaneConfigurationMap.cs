/*
 * Holds a process-wide, case-insensitive map from serialization tags to pane configurations, and
 * finds the tag for a pane type by scanning the values.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.ModuleRegistration;

namespace Desktop.Common
{
    public static class GuidToPaneConfigurationMap
    {
        static GuidToPaneConfigurationMap()
        {
            GuidToPaneConfigurationMapping = new ConcurrentDictionary<string, PaneConfiguration>(StringComparer.OrdinalIgnoreCase);
        }

        public static IDictionary<string, PaneConfiguration> GuidToPaneConfigurationMapping { get; }

        public static string GetSerializationTagForType(Type type)
        {
            var found = GuidToPaneConfigurationMapping.FirstOrDefault(x => x.Value.PaneType == type);
            // With no match, FirstOrDefault yields a default pair whose Key is null, which signals
            // a missing type; with several matches, the first one enumerated wins.
            if (found.Key == null)
            {
                throw new InvalidOperationException("Couldn't find a serialization Guid for type '" + type.Name
                                                    + "'. Make sure that 'GuidToPaneConfigurationMap.GuidToPaneConfigurationMapping' has an entry for it.");
            }

            return found.Key;
        }
    }
}
