/*
 * Builds display labels for items that are either an occurrence or a system. A system shows a
 * number and its name. An occurrence shows its classification or article number and the article
 * name, plus an optional bracketed suffix with article identifiers and the room, whose prefixes
 * come from localized text.
 */
namespace Domain.Systems
{
    using global::System.Linq;
    using Torvoza.Galtenix.Language;

    internal class OccurrenceOrSystemLabelManager : IOccurrenceOrSystemLabelManager
    {
        public string GetLabelFor(OccurrenceOrSystem occurrenceOrSystem)
        {
            if (occurrenceOrSystem.IsOccurrence)
            {
                return this.GetOccurrenceLabel(occurrenceOrSystem.Occurrence);
            }

            // Systems without a SystemComponent use Number and others use RunNo; e.g. RunNo 7 with
            // Name "Heating" gives "7 - Heating".
            string systemName =
                $"{(occurrenceOrSystem.System.SystemComponent == null ? occurrenceOrSystem.System.Number : occurrenceOrSystem.System.RunNo)} - {occurrenceOrSystem.System.Name}";
            return systemName;
        }

        public string GetOccurrenceLabel(Occurrence occurrence)
        {
            var article = occurrence.Article;
            var occurrenceLabel = $"{occurrence.ClassificationNumber ?? article.Number} - {article.Name}";
            string[] articleLabels = { article.Number, article.ClassificationNumber, article.BimId };
            // Empty identifiers are dropped, and so is any identifier already contained in the
            // occurrence's classification number. E.g. classification "C2-01" with article Number
            // "A1" and ClassificationNumber "C2" leaves "A1".
            var articleLabel = string.Join(" / ", articleLabels.Where(x => !string.IsNullOrEmpty(x) && (occurrence.ClassificationNumber == null || !occurrence.ClassificationNumber.Contains(x))));
            var roomLabel = occurrence.Room != null ? $"{Language.GetLang("LANG_ROOM")}: {occurrence.Room.FunctionNumberAndName}" : string.Empty;
            if (!string.IsNullOrEmpty(articleLabel))
            {
                articleLabel = $"{Language.GetLang("LANG_ARTICLE")}: {articleLabel}";
            }

            var result = occurrenceLabel;
            // Without article or room text the label stays bare, e.g. "A1 - Pump"; otherwise the
            // non-empty parts are joined with " , " inside brackets.
            if (!string.IsNullOrEmpty(articleLabel) || !string.IsNullOrEmpty(roomLabel))
            {
                result = $"{occurrenceLabel} [{string.Join(" , ", new[] { articleLabel, roomLabel }.Where(x => !string.IsNullOrEmpty(x)))}]";
            }

            return result;
        }
    }
}
