/*
 * Lists the IFC elements contained in one IfcSpace and groups them into per-article results for
 * that room. The argument must be an IfcRoom that wraps an IfcSpace, and both configurations must
 * define a key, or the method throws. Elements with a non-empty article key value are grouped by
 * that value. All the others are grouped by their Name attribute, so each element of the space
 * lands in exactly one group. The first element of each group is wrapped as the IfcArticle for the
 * whole group.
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
using Infrastructure;
using Infrastructure.Extensions;

namespace Integration.Ifc.Occurrences
{
    [System.CLSCompliant(false)]
    public class GetIfcOccurrencesByIfcRoom
    {
        private readonly IIfcConfigurationProvider configurationProvider;

        public GetIfcOccurrencesByIfcRoom(IIfcConfigurationProvider configurationProvider)
        {
            configurationProvider.ThrowIfNull(nameof(configurationProvider));
            this.configurationProvider = configurationProvider;
        }

        public IEnumerable<IfcInstanceGroupedForType> Get(IExternalRoom ifcRoom)
        {
            var result = new List<IfcInstanceGroupedForType>();
            var room = ifcRoom as IfcRoom;
            // The cast result is only used after this is-test passes, so room is not null below.
            if (ifcRoom is IfcRoom == false)
            {
                throw new ArgumentException("Invalid argument. Must be given a object of type IfcSpaceOrRoom");
            }

            var space = room.IfcObject as IfcSpace;

            if (space == null)
            {
                throw new ArgumentException("Invalid argument. IfcSpaceOrRoom must contain a IfcSpace");
            }

            var articleConfiguration = configurationProvider.GetArticleConfiguration().Configuration;
            var typeKeyDef = articleConfiguration.ExternalAttributeKeyDefinition;
            // Only the presence of the room key is checked here, and its value plays no part in
            // the grouping.
            if (configurationProvider.GetRoomConfiguration().ExternalAttributeKeyDefinition == null)
            {
                throw new InvalidOperationException("Room configuration does not contains a key");
            }
            if (typeKeyDef == null)
            {
                throw new InvalidOperationException("Article configuration does not contains a key");
            }

            // If the key element is missing or has no external definition, the result is empty and
            // no exception is thrown.
            var articleConfigurationKeyAttributeDefinition = articleConfiguration.KeyAttributeDefinition;
            if (articleConfigurationKeyAttributeDefinition == null)
                return result;

            if (articleConfigurationKeyAttributeDefinition.ExternalAttributeDefinition == null)
                return result;

            // Only the direct containment relations of the space are followed, and related objects
            // that are not IfcElement are discarded.
            var objects = space.ContainsElements.SelectMany(e => e.RelatedElements).OfType<IfcElement>().ToList();

            var objectsFilteredOnKeyDef =
               objects.Where(o => string.IsNullOrEmpty(GetKey(o, typeKeyDef)) == false).ToList();

            // GetKey runs once in the filter and again here for each element. For example,
            // elements with keys "A", "A", "B" and "" give group A with 2 elements and group B
            // with 1, and the empty one goes to the Name grouping below.
            var groups =
                objectsFilteredOnKeyDef
                    .GroupBy(o => GetKey(o, typeKeyDef))
                    .ToList();

            foreach (var group in groups)
            {
                var first = group.First();
                result.Add(CreatResultObject(new IfcArticle(first), group, ifcRoom));
            }

            // Elements articletypenumber is empty > grouped by title     

            var elementsWithoutArticleTypeNumber =
                objects.Where(o => string.IsNullOrEmpty(GetKey(o, typeKeyDef))).ToList();

            // Elements that share a Name value form one group, and the first of them supplies the
            // article.
            groups = elementsWithoutArticleTypeNumber.GroupBy(o => Utils.ConvertTo<string>(o.GetAttribute("Name"))).ToList();


            foreach (var group in groups)
            {
                var first = group.First();
                var ifcArticle = new IfcArticle(first);
                var instanceGroupedForType = CreatResultObject(ifcArticle, group, ifcRoom);
                result.Add(instanceGroupedForType);
            }

            return result;
        }

        private static string GetKey(IfcElement o, IExternalAttributeDefinition typeKeyDef)
        {
            // An empty or null StringValue counts as having no key in both callers.
            return new IfcArticle(o).GetElementValue(typeKeyDef).StringValue;
        }

        private static IfcInstanceGroupedForType CreatResultObject(IExternalArticle ifcArticle,
            IEnumerable<IfcElement> elements, IExternalRoom space)
        {
            return new IfcInstanceGroupedForType
            {
                Article = ifcArticle,
                Instances = elements.Select(g => new IfcInstance(g)),
                ContainedIn = space
            };
        }
    }
}
