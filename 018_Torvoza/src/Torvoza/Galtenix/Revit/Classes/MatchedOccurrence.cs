/*
 * Tracks one database room-article occurrence together with the Revit instances linked to it and
 * those matched to it, and brings the stored gross quantity into line with the number of those
 * instances. Both lists are created on first read, so their getters never return null, even after
 * null is assigned. The counts are computed from the lists on every read, so AdjustDbQuantity
 * always uses their current sizes.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class MatchedOccurrence
    {
        private IList<RevitExternalInstanceWrapper> linkedInstances;
        private IList<RevitExternalInstanceWrapper> matchedInstances;

        public MatchedOccurrence(RoomArticleOccurrence dbItem, IAmPlannedArticleInAddOn dbArticle)
        {
            DbItem = dbItem;
            DbArticle = dbArticle;
        }

        public IAmPlannedArticleInAddOn DbArticle { get; private set; }
        public RoomArticleOccurrence DbItem { get; private set; }
        public ExternalItemWrapper ExternalArticle { get; set; }

        public IList<RevitExternalInstanceWrapper> LinkedInstances
        {
            get { return linkedInstances ?? (linkedInstances = new List<RevitExternalInstanceWrapper>()); }
            set { linkedInstances = value; }
        }

        public IList<RevitExternalInstanceWrapper> MatchedInstances
        {
            get { return matchedInstances ?? (matchedInstances = new List<RevitExternalInstanceWrapper>()); }
            set { matchedInstances = value; }
        }

        public IEnumerable<RevitExternalInstanceWrapper> AllInstances
        {
            // Lists linked instances first, then matched ones; the concatenation is lazy, so it
            // reflects changes made to the lists after this call.
            get { return LinkedInstances.Concat(MatchedInstances); }
        }

        public int LinkedInstancesCount
        {
            get { return LinkedInstances.Count; }
        }

        public int MatchedInstancesCount
        {
            get { return MatchedInstances.Count; }
        }

        public int TotalInstancesCount
        {
            get { return LinkedInstancesCount + MatchedInstancesCount; }
        }

        /// <summary>
        /// Example: GrossQuantity 5 with 2 linked and 1 matched instance gives 2; a negative value
        /// means there are more instances than the database records.
        /// </summary>
        public int DbQuantityMargin
        {
            get { return DbItem.GrossQuantity - TotalInstancesCount; }
        }

        /// <summary>
        /// Writes the instance total into GrossQuantity and saves only when the two differ,
        /// returning Save's result; if they already match, it returns true without touching the
        /// database.
        /// </summary>
        public bool AdjustDbQuantity()
        {
            if (DbQuantityMargin != 0)
            {
                DbItem.GrossQuantity = TotalInstancesCount;
                return DbItem.Save();
            }
            return true;
        }
    }
}
