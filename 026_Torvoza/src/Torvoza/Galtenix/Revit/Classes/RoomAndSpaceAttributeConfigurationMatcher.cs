/*
 * Pairs room and space configuration elements that share a Galtenix attribute definition, and
 * turns those pairs into label descriptions. FindConfigurationMatches does the pairing.
 * GetConfigurationMatchDescriptions puts four fixed label pairs first and then merges in the
 * labels of the pairs found.
 */
using Infrastructure.Extensions;
using Integration.Concepts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RoomAndSpaceAttributeConfigurationMatcher
    {
        public IEnumerable<AttributeConfigurationElementMatch> FindConfigurationMatches(IAttributeConfigurationExtended roomConfig, IAttributeConfigurationExtended spaceConfig)
        {
            IList<AttributeConfigurationElementMatch> result = new List<AttributeConfigurationElementMatch>();

            // A null element list counts as empty and null entries are dropped. Space elements
            // without a Galtenix definition are dropped too, so the Equals call below never runs
            // on a null definition.
            var roomElements = roomConfig.Elements == null ? Enumerable.Empty<IAttributeConfigurationElement>() : roomConfig.Elements.IgnoreNulls();
            var spaceElements = spaceConfig.Elements == null ? Enumerable.Empty<IAttributeConfigurationElement>() : spaceConfig.Elements.IgnoreNulls().Where(se => se.GaltenixAttributeDefinition != null);

            foreach (IAttributeConfigurationElement roomElement in roomElements)
            {
                // Elements whose direction is ToGaltenix are skipped on both sides; only outward
                // or other non-inbound elements can be paired.
                if (roomElement.Direction == AttributeConfigurationElementDirection.ToGaltenix)
                    continue;

                var matchingSpaceElements = spaceElements.Where(se => se.Direction != AttributeConfigurationElementDirection.ToGaltenix && se.GaltenixAttributeDefinition.Equals(roomElement.GaltenixAttributeDefinition)).ToList();
 
                // A definition must appear exactly once on the space side. For example, a room
                // element with definition X and two eligible space elements with X give no pair,
                // while exactly one such space element gives a single pair.
                if (matchingSpaceElements.Count() == 1)
                {
                    result.Add(new AttributeConfigurationElementMatch(roomElement, matchingSpaceElements[0]));
                }
            }

            return result;
        }

        public IEnumerable<AttributeConfigurationMatchDescription> GetConfigurationMatchDescriptions(IAttributeConfigurationExtended roomConfig, IAttributeConfigurationExtended spaceConfig)
        {
            // Initial elements that are always matched even if the don't exist from galteNix or if they have be mapped to other attributes (e.g. base offset and limit offset).
            IList<AttributeConfigurationMatchDescription> result = new List<AttributeConfigurationMatchDescription>
            {
                new AttributeConfigurationMatchDescription("Number", "Number"),
                new AttributeConfigurationMatchDescription("Room Name", "Space Name"),
                new AttributeConfigurationMatchDescription("Base Offset", "Lower Offset"),
                new AttributeConfigurationMatchDescription("Limit Offset", "Upper Offset")
            };

            var matchedDefinitions = this.FindConfigurationMatches(roomConfig, spaceConfig);
            var matchedDescriptions = matchedDefinitions.Select(m => new AttributeConfigurationMatchDescription(m.SourceDefinitionLabel, m.TargetDefinitionLabel));

            // The fixed pairs come first, ahead of the matched ones. Distinct then drops repeats
            // as judged by AttributeConfigurationMatchDescription's own equality.
            return result.Concat(matchedDescriptions).Distinct();
        }
    }
}
