/*
 * Pairs one article with its planned occurrences and presents them as an IGrouping, so a group
 * built by hand can be used wherever a LINQ GroupBy result is expected. The non-generic subclass
 * fixes the key type to Article. The constructor captures the occurrences once, and enumeration
 * always runs over that stored list rather than the caller's original sequence.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AddIns;
using Domain;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public class OccurrencesGroupedByArticle : OccurrencesGroupedByArticle<Article>
    {
        public OccurrencesGroupedByArticle(Article articleInGaltenix, IEnumerable<IAmPlannedOccurrence> occurrencesInGaltenix)
            : base(articleInGaltenix, occurrencesInGaltenix)
        {
        }
    }

    public class OccurrencesGroupedByArticle<TGaltenixArticle> : IGrouping<TGaltenixArticle, IAmPlannedOccurrence>
    {
        private readonly IList<IAmPlannedOccurrence> occurrencesInGaltenix;
        private readonly TGaltenixArticle articleInGaltenix;

        public OccurrencesGroupedByArticle(TGaltenixArticle articleInGaltenix, IEnumerable<IAmPlannedOccurrence> occurrencesInGaltenix)
        {
            this.articleInGaltenix = articleInGaltenix;
            // An incoming IList is kept as is, so later changes to it show up when the group is
            // enumerated. Any other sequence is copied once with ToList, so a lazy query is not
            // re-run on each enumeration. A null sequence fails here, because ToList throws on
            // null.
            this.occurrencesInGaltenix = occurrencesInGaltenix as IList<IAmPlannedOccurrence> ?? occurrencesInGaltenix.ToList();
        }

        #region Implementation of IGrouping<out TKey,out IAmPlannedOccurrence>

        public TGaltenixArticle Key => articleInGaltenix;

        #endregion
        #region Implementation of IEnumerable<out IAmPlannedOccurrence>

        public IEnumerator<IAmPlannedOccurrence> GetEnumerator()
        {
            return Occurrences.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        private IEnumerable<IAmPlannedOccurrence> Occurrences => occurrencesInGaltenix;
    }
}
