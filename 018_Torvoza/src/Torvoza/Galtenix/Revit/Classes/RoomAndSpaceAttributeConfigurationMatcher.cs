/*
 * Pairs room configuration elements with space configuration elements that target the same
 * Galtenix attribute definition. It also builds display descriptions: four fixed room/space label
 * pairs followed by the pairs that were found.
 */
using Torvoza.Galtenix.Addins.Classes;
using Integration.Concepts;
using Integration.Concepts.Syncing;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RoomAndSpaceAttributeConfigurationMatcher
    {
        /// <summary>
        /// The result follows the order of the room configuration. Off elements on either side
        /// never match.
        /// </summary>
        public IEnumerable<AttributeConfigurationElementMatch> FindConfigurationMatches(IAttributeConfigurationPersisted roomConfig, IAttributeConfigurationPersisted spaceConfig)
        {
            IList<AttributeConfigurationElementMatch> matches = new List<AttributeConfigurationElementMatch>();
            var sourceConfigurationElements = roomConfig.Elements;
            var targetConfigurationElements = spaceConfig.Elements;
            foreach (var roomElement in sourceConfigurationElements)
            {
                if (roomElement.Direction != AttributeConfigurationElementDirection.Off)
                {
                    var spaceElements = targetConfigurationElements.Where(se => se.Direction != AttributeConfigurationElementDirection.Off &&
                                                                        se.GaltenixAttributeDefinition.Equals(roomElement.GaltenixAttributeDefinition)).ToList();
                    // A room element is paired only when exactly one space element shares its
                    // definition. With zero or with two or more candidates it is skipped, so an
                    // ambiguous definition produces no pair.
                    if (spaceElements.Count() == 1)
                    {
                        matches.Add(new AttributeConfigurationElementMatch(roomElement, spaceElements[0]));
                    }
                }
            }
            return matches;
        }

        /// <summary>
        /// The four default pairs always come first. Each found match adds its source and target
        /// labels.
        /// </summary>
        public IEnumerable<AttributeConfigurationMatchDescription> GetConfigurationMatchDescriptions(IAttributeConfigurationPersisted roomConfig, IAttributeConfigurationPersisted spaceConfig)
        {
            IList<AttributeConfigurationMatchDescription> defaultDescriptions = new List<AttributeConfigurationMatchDescription>();
            defaultDescriptions.Add(new AttributeConfigurationMatchDescription("Number", "Number"));
            defaultDescriptions.Add(new AttributeConfigurationMatchDescription("Room Name", "Space Name"));
            defaultDescriptions.Add(new AttributeConfigurationMatchDescription("Base Offset", "Lower Offset"));
            defaultDescriptions.Add(new AttributeConfigurationMatchDescription("Limit Offset", "Upper Offset"));

            IEnumerable<AttributeConfigurationElementMatch> matches = FindConfigurationMatches(roomConfig, spaceConfig);
            IEnumerable<AttributeConfigurationMatchDescription> matchDescriptions = matches.Select(m => new AttributeConfigurationMatchDescription(m.SourceDefinitionLabel, m.TargetDefinitionLabel));

            // Distinct removes entries that are equal under
            // AttributeConfigurationMatchDescription's Equals.
            return defaultDescriptions.Concat(matchDescriptions).Distinct();
        }
    }
}
