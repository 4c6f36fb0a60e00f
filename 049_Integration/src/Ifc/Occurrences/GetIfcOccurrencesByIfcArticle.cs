/*
 * Finds the element instances of one IFC article and groups them by the room that contains them.
 * Both the article configuration and the room configuration must define a key. The room key value
 * is read from each instance's first containing spatial structure and becomes the group key.
 * Instances with no container or an empty room key are left out. Each remaining group becomes one
 * result that pairs the article, its instances and the room.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ifc.Base.IfcClasses;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.ExternalDataSources.Rooms;
using Integration.Ifc.Articles;
using Integration.Ifc.Room;
using Infrastructure.Extensions;
namespace Integration.Ifc.Occurrences
{
    [System.CLSCompliant(false)]
    public class GetIfcOccurrencesByIfcArticle
    {
        private readonly IIfcConfigurationProvider configurationProvider;

        public GetIfcOccurrencesByIfcArticle(IIfcConfigurationProvider configurationProvider)
        {
            configurationProvider.ThrowIfNull(nameof(configurationProvider));
            this.configurationProvider = configurationProvider;
        }

        public IEnumerable<IfcInstanceGroupedForType> Get(IExternalArticle externalArticle)
        {
            var typeKeyDef = configurationProvider.GetArticleConfiguration()
                .Configuration.ExternalAttributeKeyDefinition;

            var roomKeyDef = configurationProvider.GetRoomConfiguration().ExternalAttributeKeyDefinition;
            // Both keys are checked before the argument type, so a missing key throws
            // InvalidOperationException even when the article is not an IfcArticle.
            if (roomKeyDef == null)
                throw new InvalidOperationException("Room configuration does not contains a key");
            if (typeKeyDef == null)
                throw new InvalidOperationException("Article configuration does not contains a key");

            var ifcArticle = externalArticle as IfcArticle;
            if (ifcArticle == null)
            {
                throw new ArgumentException("Given IExternalArticle must be a IfcArticle");
            }

            // Grouping is by key value and not by space object, so different spaces that share a
            // key land in one group. For example, instances in spaces with keys "101", "101" and
            // "" give one group "101", and the third instance is dropped.
            var elements = ifcArticle.GetInstances()
                .GroupBy(i => GetRoomKeyValue(i.ContainedInStructure.FirstOrDefault()?.RelatingStructure, roomKeyDef))
                .Where(g => string.IsNullOrEmpty(g.Key) == false);

            var result = new List<IfcInstanceGroupedForType>();
            foreach (var g in elements)
            {
                var firstElement = g.First();

                // The room for the whole group comes from its first element only, using the same
                // first-relation rule as the key selector.
                IfcSpatialStructureElement space = firstElement.ContainedInStructure
                    .FirstOrDefault()?.RelatingStructure;

                IfcRoom room = null;

                if (space != null)
                {
                    room = new IfcRoom(space);
                }

                var instanceGroupedForType = CreatResultObject(ifcArticle, g, room);

                result.Add(instanceGroupedForType);
            }

            return result;
        }

        private static IfcInstanceGroupedForType CreatResultObject(IfcArticle ifcArticle,
            IEnumerable<IfcElement> elements, IExternalRoom space)
        {
            return new IfcInstanceGroupedForType
            {
                Article = ifcArticle,
                Instances = elements.Select(g => new IfcInstance(g)),
                ContainedIn = space
            };
        }

        private string GetRoomKeyValue(IfcSpatialStructureElement o,
            IExternalAttributeDefinition def)
        {
            if (o == null)
                return string.Empty;

            // A missing value gives the empty string, and Get then excludes that instance.
            return new IfcRoom(o).GetElementValue(def)?.StringValue ?? string.Empty;
        }
    }
}
