/*
 * Indexes the rooms or spaces of a document by the string value of a chosen key attribute. Both
 * methods fetch every element of type T that can appear in a schedule. Both can keep only primary
 * design options. GetDictionaryList groups all elements under each key. GetUniqueDictionary keeps
 * only keys held by exactly one element and counts the rest.
 */
using Autodesk.Revit.DB;
using Integration.Components.Concepts;
using Integration.Concepts;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Revit.RevitServices;
using System.Collections.Generic;
using System.Linq;


namespace Torvoza.Galtenix.Revit.Classes
{
    public class RoomKeys
    {
        /// <summary>
        /// Ids are listed in the order the elements are read. Unlike GetUniqueDictionary, empty
        /// keys are grouped like any other key.
        /// </summary>
        public Dictionary<string, List<ElementId>> GetDictionaryList<T>(Autodesk.Revit.DB.Document doc, IExternalAttributeDefinition keyAttribute, bool onlyPrimaryOption) where T : SpatialElement
        {
            Dictionary<string, List<ElementId>> dict = new Dictionary<string, List<ElementId>>();

            var revitList = RevitUtils.GetRevitElements<T>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule,
                                                                     new RevitIdelingCommandData(doc));

            // Elements outside any design option always pass this filter. Elements inside one pass
            // only when that option is primary.
            var rooms = onlyPrimaryOption ? (revitList.Where(r => r.DesignOption == null || r.DesignOption.IsPrimary))
                                          : revitList;

            foreach (T rev in rooms)
            {
                string key = RevitUtils.GetElementValue(doc, rev, keyAttribute).StringValue;

                if (dict.ContainsKey(key))
                {
                    dict[key].Add(rev.Id);
                }
                else
                {
                    dict.Add(key, new List<ElementId> { rev.Id });
                }
            }

            return dict;
        }

        /// <summary>
        /// duplicateRoomsCount is added to, never reset, so the caller sets its starting value.
        /// Example with keys A, A, A, "", B: the first A is added. The second A removes it and adds
        /// 2. The third A adds 1. The empty key adds 1. B is added. The result is {B}, and the
        /// count rises by 4.
        /// </summary>
        public Dictionary<string, ElementId> GetUniqueDictionary<T>(Autodesk.Revit.DB.Document doc, IExternalAttributeDefinition keyAttribute, ref int duplicateRoomsCount, bool onlyPrimaryOption) where T : SpatialElement
        {
            IList<T> rooms = RevitUtils.GetRevitElements<T>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule, new RevitIdelingCommandData(doc));

            IEnumerable<T> rev = onlyPrimaryOption ? (rooms.Where(r => r.DesignOption == null || r.DesignOption.IsPrimary))
                                                   : rooms;

            var dictUniqueRooms = new Dictionary<string, ElementId>();
            // Remembering removed keys stops a third or later element with the same key from being
            // added back as unique.
            var duplicateKeys = new HashSet<string>();

            foreach (T r in rev)
            {
                string roomKey = RevitUtils.GetElementValue(doc, r, keyAttribute).StringValue;

                if (string.IsNullOrEmpty(roomKey) || duplicateKeys.Contains(roomKey))
                {
                    // an empty key is skipped, or dictionary already contains key that was duplicate and is not being added, this room is a duplicate.
                    duplicateRoomsCount += 1;
                }
                else if (dictUniqueRooms.ContainsKey(roomKey))
                {
                    // dictionary already contains key, so both rooms are duplicates and need to be removed.
                    duplicateKeys.Add(roomKey);
                    dictUniqueRooms.Remove(roomKey);
                    // The count grows by 2 because both the earlier stored element and the current
                    // one are duplicates.
                    duplicateRoomsCount += 2;
                }
                else { dictUniqueRooms.Add(roomKey, r.Id); }
            }

            return dictUniqueRooms;
        }
    }
}
