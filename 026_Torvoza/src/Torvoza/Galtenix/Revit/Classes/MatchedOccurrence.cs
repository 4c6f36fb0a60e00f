/*
 * Pairs a planned database occurrence and its article with the Revit instances found for it, and
 * reports how far the instance count falls short of or exceeds the planned gross quantity. The
 * instances are kept in two lists, linked and matched. Both lists are created on first read, and
 * again after a setter assigns null, so the counts and AllInstances never see null.
 */
using AddIns;
using Domain;
using System.Collections.Generic;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using System.Linq;
using Integration.Concepts.Model;


namespace Torvoza.Galtenix.Revit.Classes
{
    public class MatchedOccurrence
    {
        public MatchedOccurrence(IAmPlannedOccurrence dbItem, Article dbArticle)
        {
            DbItem = dbItem;
            DbArticle = dbArticle;
        }

        public Article DbArticle { get; private set; }
        public IAmPlannedOccurrence DbItem { get; private set; }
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

        public IEnumerable<RevitExternalInstanceWrapper> AllInstances => LinkedInstances.Concat(MatchedInstances);

        private IList<RevitExternalInstanceWrapper> linkedInstances;

        private IList<RevitExternalInstanceWrapper> matchedInstances;

        public int LinkedInstancesCount => LinkedInstances.Count;

        public int MatchedInstancesCount => MatchedInstances.Count;

        public int TotalInstancesCount => LinkedInstancesCount + MatchedInstancesCount;

        /// <summary>
        /// A positive value means fewer instances than planned and a negative value means more. For
        /// example, a gross quantity of 5 with 2 linked and 1 matched instance gives 2.
        /// </summary>
        public int DbQuantityMargin => DbItem.GrossQuantity - TotalInstancesCount;

        /// <summary>
        /// Replaces the database item and returns this same object, so the call can be chained.
        /// </summary>
        public MatchedOccurrence SetDbItem(IAmPlannedOccurrence dbItem)
        {
            DbItem = dbItem;
            return this;
        }
    }
}
