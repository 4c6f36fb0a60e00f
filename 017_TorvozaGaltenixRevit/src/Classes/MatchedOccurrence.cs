/*
 * Tracks one room-article occurrence record from the database against the model instances found
 * for it, kept in a linked list and a matched list. The counts compare the stored gross quantity
 * with the total number of instances found. AdjustDbQuantity writes that total back when the two
 * differ.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class MatchedOccurrence
    {
        private IList<ExternalItemWrapper> linkedInstances;
        private IList<ExternalItemWrapper> matchedInstances;

        public MatchedOccurrence(RoomArticleOccurrence dbItem, Article dbArticle)
        {
            DbItem = dbItem;
            DbArticle = dbArticle;
        }

        public Article DbArticle { get; private set; }
        public RoomArticleOccurrence DbItem { get; private set; }

        public ExternalItemWrapper ExternalArticle { get; set; }
        /// <summary>
        /// Created empty on first read, so the getter never returns null, even after null is
        /// assigned through the setter.
        /// </summary>
        public IList<ExternalItemWrapper> LinkedInstances { get { return linkedInstances ?? (linkedInstances = new List<ExternalItemWrapper>()); } set { linkedInstances = value; } }
        public IList<ExternalItemWrapper> MatchedInstances { get { return matchedInstances ?? (matchedInstances = new List<ExternalItemWrapper>()); } set { matchedInstances = value; } }
        public IEnumerable<ExternalItemWrapper> AllInstances { get { return LinkedInstances.Concat(MatchedInstances); } }

        public int LinkedInstancesCount { get { return LinkedInstances.Count; } }
        public int MatchedInstancesCount { get { return MatchedInstances.Count; } }
        public int TotalInstancesCount { get { return LinkedInstancesCount + MatchedInstancesCount; } }

        /// <summary>
        /// Positive when the database expects more instances than were found: a gross quantity of 5
        /// with 3 linked and 1 matched gives 1.
        /// </summary>
        public int DbQuantityMargin { get { return DbItem.GrossQuantity - TotalInstancesCount; } }

        public bool AdjustDbQuantity()
        {
            // Saves only when the counts differ and returns Save's result; when they already agree
            // it returns true without touching the database.
            if (DbQuantityMargin != 0)
            {
                DbItem.GrossQuantity = TotalInstancesCount;
                return DbItem.Save();
            }

            return true;
        }
    }
}
