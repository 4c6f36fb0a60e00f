/*
 * Builds display strings for entries that hold either an occurrence or a system. Systems show a
 * run number or a number, plus the name. Occurrences show a number and name, with an optional
 * bracketed suffix of extra article identifiers and room, prefixed by localized words.
 */
using System.Linq;

namespace SYVARO.Systems.SystemBrowser
{
    public class OccurrenceOrSystemLabelManager : IOccurrenceOrSystemLabelManager
    {
        public string GetLabelFor(OccurrenceOrSystem occurrenceOrSystem)
        {
            if (occurrenceOrSystem.IsOccurrence == true)
            {
                return GetOccurrenceLabel(occurrenceOrSystem.Occurrence);
            }
            var label = occurrenceOrSystem.System.SystemComponent != null ? occurrenceOrSystem.System.RunNo : occurrenceOrSystem.System.Number;
            return string.Format("{0} - {1}", label, occurrenceOrSystem.System.Name);
        }

        public string GetOccurrenceLabel(Domain.Occurrence occurrence)
        {
            var article = occurrence.Article;
            var itemLabel = string.Format("{0} - {1}", occurrence.ClassificationNumber ?? article.Number, article.Name);
            // Keeps each non-empty article identifier not already contained in the occurrence's
            // classification number; for example, classification "A1-B" drops article number "A1".
            var extraLabels = new[] {article.Number, article.ClassificationNumber, article.BimId}.Where(x => !string.IsNullOrEmpty(x) && (occurrence.ClassificationNumber == null || !occurrence.ClassificationNumber.Contains(x)));
            var room = occurrence.Room != null ? string.Format("{1}: {0}", occurrence.Room.FunctionNumberAndName, Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM")) : string.Empty;
            var extraInformations = string.Join(" / ", extraLabels);
            if (!string.IsNullOrEmpty(extraInformations))
                extraInformations = string.Format("{0}: {1}", Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE"), extraInformations);
            var label = itemLabel;
            // The bracket appears only when at least one part is non-empty; empty parts are
            // filtered out so no stray " , " remains.
            if (!string.IsNullOrEmpty(extraInformations) || !string.IsNullOrEmpty(room))
                label = string.Format("{0} [{1}]", itemLabel, string.Join(" , ", new[] {extraInformations, room}.Where(x => !string.IsNullOrEmpty(x)).ToArray()));

            return label;
        }
    }
}
