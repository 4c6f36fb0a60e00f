/*
 * Queries the IFC store for elements whose key attribute equals an article's key value, then
 * groups the hits by the space or spatial element that contains them. For type-based
 * configurations the key is read on the element's related type. Article and room configurations
 * supply the key definitions and EDMI select expressions. A second query loads the containing
 * spatial structure elements by instance id. Each group becomes an IfcInstanceGroupedForType
 * pairing the article, its instances and the wrapped container, which stays null when the
 * container was not loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.ExternalDataSources.Rooms;
using Integration.IFC.Articles.Configuration;
using Integration.IFC.Configuration;
using Integration.IFC.EDM;
using Integration.IFC.Model;
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;

namespace Integration.IFC.Occurrences
{
    public class GetIfcOccurrencesByIfcArticle
    {
        readonly IIfcArticleConfigurationProvider articleConfigurationProvider;

        readonly IExternalRoomConfigurationProvider roomConfigurationProvider;

        /// <summary>
        /// A factory rather than a stored instance, so each query uses the store that getStore
        /// returns at that moment.
        /// </summary>
        readonly Func<IIfcObjectStore> getStore;

        public GetIfcOccurrencesByIfcArticle(Func<IIfcObjectStore> getStore,
            IIfcArticleConfigurationProvider articleConfigurationProvider, IExternalRoomConfigurationProvider roomConfigurationProvider)
        {
            getStore.ThrowIfNull("getStore");
            articleConfigurationProvider.ThrowIfNull("articleConfigurationProvider");
            roomConfigurationProvider.ThrowIfNull("roomConfigurationProvider");

            this.getStore = getStore;
            this.articleConfigurationProvider = articleConfigurationProvider;
            this.roomConfigurationProvider = roomConfigurationProvider;
        }

        public IEnumerable<IfcInstanceGroupedForType> Get(IExternalArticle ifcArticle)
        {
            // The article configuration is fetched again on every Get and must be an
            // IfcConfiguration, otherwise an ArgumentException naming the provider is thrown.
            var ifcConfig = this.articleConfigurationProvider.GetArticleConfiguration().Configuration as IfcConfiguration;

            if (ifcConfig == null)
            {
                throw new ArgumentException("Invalid configuration. Must be given an IfcConfiguration",
                                            "articleConfigurationProvider");
            }

            var articleKeyDef = ifcConfig.ExternalAttributeKeyDefinition as EdmExternalAttributeDefinition;
            // This string is the value that elements' key attribute is compared with in the where
            // clause.
            var keyValue = (ifcArticle.GetElementValue(articleKeyDef)).StringValue;

            var spaceKeyDef = this.roomConfigurationProvider.GetConfiguration().ExternalAttributeKeyDefinition as EdmExternalAttributeDefinition;

            if (spaceKeyDef == null)
            {
                throw new InvalidOperationException("Room configuration does not contains a key usable by EDM");
            }
            if (articleKeyDef == null)
            {
                throw new InvalidOperationException("Article configuration does not contains a key usable by EDM");
            }

            // Navigates from an element to the relating structure of the containment relation
            // whose type name is IFCSPACE; quotes are doubled because the test sits inside a
            // quoted EDMI string.
            const string ContainedInStructure =
                "ContainedInStructure[xpfIndex('xpfGetInstanceTypeName(RelatingStructure)=''IFCSPACE''')].RelatingStructure";

            // The select aliases the containing space's GlobalId as space_guid and its instance id
            // as space_id. Slot {0} holds the room key select. The first containment relation's
            // structure type, name and id become contained_type_name, contained_name and
            // contained_id. The trailing comma lets the article configuration's select be appended
            // directly.
            const string ExStringFormat = ContainedInStructure + ".GlobalId->space_guid, " +
                                          "xpfinstanceidtointeger(" + ContainedInStructure + ")->space_id, " +
                                          "{0}, " +

                                          "xpfGetInstanceTypeName(ContainedInStructure[1].RelatingStructure)->contained_type_name, " +
                                          "ContainedInStructure[1].RelatingStructure.name->contained_name, " +
                                          "ContainedInStructure[1].RelatingStructure->contained_id, ";
            // The room key select is built relative to the containing-space path, so room key
            // values load together with each element.
            var select = String.Format(ExStringFormat, spaceKeyDef.GetEdmiSelect(ContainedInStructure));

            var whereClause = GetElemenTypeWhereClause(articleKeyDef, keyValue);

            // Groups elements by container id, taking the space id first and otherwise the first
            // containment id; elements with neither get an empty key and are dropped.
            var elements =
                this.getStore().GetAllWithSubtypes<IfcElement>(null, select + ifcConfig.GetEdmiSelect(), whereClause)
                    .GroupBy(GetRoomContainedInId).Where(g => !string.IsNullOrEmpty(g.Key));

            var containers = elements.Select(g => g.Key);

            // One query loads all containers at once instead of one query per group.
            var containedIn = GetContainedIn(containers);

            var returnValue = new List<IfcInstanceGroupedForType>();

            foreach (var e in elements)
            {
                var first = e.First();
                // Every element in a group has the same key, so the first one stands for the whole
                // group.
                var containerId = GetRoomContainedInId(first);
                IfcSpaceOrRoom cin = null;
                // A container id missing from the lookup leaves cin null, giving a result without
                // ContainedIn instead of an exception.
                if (containedIn.ContainsKey(containerId))
                {
                    cin = new IfcSpaceOrRoom(containedIn[containerId]);
                }

                var result = CreatResultObject(ifcArticle, e, cin);
                returnValue.Add(result);
            }

            return returnValue;
        }

        /// <summary>
        /// Instances is a lazy Select, so IfcInstance wrappers are created anew each time a caller
        /// enumerates it.
        /// </summary>
        private static IfcInstanceGroupedForType CreatResultObject(IExternalArticle ifcArticle, IEnumerable<IfcElement> elements, IExternalRoom space)
        {
            var result = new IfcInstanceGroupedForType()
            {
                Article = ifcArticle,
                Instances = elements.Select(g => new IfcInstance(g)),
                ContainedIn = space
            };

            return result;
        }

        /// <summary>
        /// Returns the string of the first value that is non-null, non-empty and not "0", or an
        /// empty string. For example, (null, 57) gives "57", and (0, 0) gives "".
        /// </summary>
        private string FirstNotEmptyRelationId(params object[] values)
        {
            return (values.FirstOrDefault(
                           v => !string.IsNullOrEmpty(v != null ? v.ToString() : null) && v.ToString() != "0") ??
                    string.Empty).ToString();
        }

        /// <summary>
        /// Builds one OR-joined condition; keys 12 and 40 give (xpfinstanceidtointeger(self)=12) OR
        /// (xpfinstanceidtointeger(self)=40). Results are keyed by the InstanceId string, which Get
        /// looks up with group keys.
        /// </summary>
        private Dictionary<string, IfcSpatialStructureElement> GetContainedIn(IEnumerable<string> spaceKeys)
        {
            IIfcObjectStore iStore = getStore();
            return iStore.GetAllWithSubtypes<IfcSpatialStructureElement>(
                    condition: string.Join(" OR ", spaceKeys.Select(k => string.Format("(xpfinstanceidtointeger(self)={0})", k))),
                    attributes: ((IfcConfiguration)this.roomConfigurationProvider.GetConfiguration()).GetEdmiSelect())
                .ToDictionary(space => space.InstanceId.ToString());
        }

        private string GetElemenTypeWhereClause(EdmExternalAttributeDefinition typeKeyDef, string typeKeyValue)
        {
            // For type-based article configurations, the path goes through the IFCRELDEFINESBYTYPE
            // relation to the related type; otherwise the key is read on the element itself.
            var typeRelativeKey = (this.articleConfigurationProvider.GetArticleConfiguration().IsTypeBased
                                    ? "IsDefinedBy[xpfIndex('xpfGetInstanceTypeName(self)=''IFCRELDEFINESBYTYPE''')].RelatingType."
                                    : string.Empty);

            // Null becomes empty and single quotes are doubled, so a'b becomes a''b inside the
            // quoted literal.
            var escapedKeyValue = (typeKeyValue ?? string.Empty).Replace("'", "''");

            // With no type prefix, a key select of Tag and value A1 give (Tag='A1').
            var elemTypeWhereClause = string.Format("({0}{1}='{2}')", typeRelativeKey, typeKeyDef.Select, escapedKeyValue);

            return elemTypeWhereClause;
        }
        private string GetRoomContainedInId(IfcElement o)
        {
            return this.FirstNotEmptyRelationId(o.GetAttribute("space_id"), o.GetAttribute("contained_id"));
        }
    }
}
