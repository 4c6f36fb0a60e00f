/*
 * Describes a classification type by its name and a set of role flags. It builds database filters
 * for the entries, articles and systems linked to this type, and derives three mutually exclusive
 * number-giving variants from the flags.
 */
using System.Collections.Generic;
using Infrastructure.ORM;

namespace Domain
{
    public class ClassificationType : DbParametricItem
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public DbFilter ClassificationEntriesFilter => DbFilter
            .For<ClassificationEntry>(f => f.Where(x => x.ClassificationType).IsEqualTo(this));

        public bool IsSystemClassification { get; set; }

        public bool IsItemClassification { get; set; }

        public bool IsRoomClassification { get; set; }

        public bool IsNumberGiving { get; set; }

        public bool IsOccurrenceClassification { get; set; }

        public bool IsProductClassification { get; set; }

        public bool IsStatus { get; set; }

        public bool IsSequential { get; set; }

        public bool HasDueDate { get; set; }

        /// <summary>
        /// Matches article Ids found in article_classification rows for this type. The Id is passed
        /// as the bound parameter :cid rather than spliced into the SQL text. A fresh filter is
        /// built on every access.
        /// </summary>
        public DbFilter ArticlesFilter => DbFilter.For<Article>(
            f => f.Where(a => a.Id)
            .IsEqualToSubQuery(
                "ANY(ARRAY(SELECT article_id FROM article_classification " +
                "WHERE classification_type_id = :cid))",
                new[] { new KeyValuePair<string, object>("cid", Id) }));

        public DbFilter SystemsFilter => DbFilter.For<Domain.System>(
            f => f.Where(s => s.Id)
            .IsEqualToSubQuery(
                "ANY(ARRAY(SELECT system_id FROM system_classification " +
                "WHERE classification_type_id = :cid))",
                new[] { new KeyValuePair<string, object>("cid", Id) }));

        /// <summary>
        /// Requires no system flag. The next two both require the system flag but differ on the
        /// item flag, so at most one of the three is true. For example, number-giving, not item and
        /// system makes only the occurrence variant true.
        /// </summary>
        public bool IsItemNumberGivingClassification => IsItemClassification && IsNumberGiving && !IsSystemClassification;

        public bool IsItemSystemNumberGivingClassification => IsNumberGiving && IsItemClassification && IsSystemClassification;

        public bool IsOccurrenceSystemNumberGivingClassification => IsNumberGiving && !IsItemClassification && IsSystemClassification;
    }
}
