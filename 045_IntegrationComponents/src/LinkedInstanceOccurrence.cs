/*
 * Compares a modelled link with a planned link to grade how well they match for article, room and
 * system. All three grades use one shared check order. The extension methods pull the occurrences
 * and the non-empty instances out of a set of links, for use in group counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts;
using Infrastructure.Extensions;
using Integration.Components.Concepts;

namespace Integration.Components
{
    public class LinkedInstanceOccurrence
    {
        public ModelledLink Modelled { get; set; }
        public PlannedLink Planned { get; set; }

        /// <summary>
        /// Mismatch here means the modelled article points to a different planned article id than
        /// the one on the planned side.
        /// </summary>
        public RelationshipStatus ArticleStatus => GetRelationshipStatus(
            ArticleInformationIsIncomplete,
            () => Modelled.Article.Planned.Id != Planned.Article.Planned.Id);

        /// <summary>
        /// The room grade pairs the modelled Space, not the modelled Room, with the planned Room.
        /// Its completeness check uses the same pair.
        /// </summary>
        public RelationshipStatus RoomStatus => GetRelationshipStatus(
            RoomInformationIsIncomplete,
            () => Modelled.Space.Planned.Id != Planned.Room.Planned.Id);

        public RelationshipStatus SystemStatus => GetRelationshipStatus(
            SystemInformationIsIncomplete,
            () => Modelled.System.Planned.Id != Planned.System.Planned.Id);

        private bool ArticleInformationIsIncomplete()
        {
            return Planned.Article.IsUnknown() || Modelled.Article.IsUnknown();
        }

        private bool SystemInformationIsIncomplete()
        {
            return Planned.System.IsUnknown() || Modelled.System.IsUnknown();
        }

        private bool RoomInformationIsIncomplete()
        {
            return Planned.Room.IsUnknown() || Modelled.Space.IsUnknown();
        }

        /// <summary>
        /// The order of the checks matters. Both sides empty gives Error before completeness is
        /// even looked at. Incomplete data gives Unknown even when one side is missing. Example:
        /// the planned occurrence is present, the modelled instance is empty, and no article side
        /// is Unknown; this returns PlannedOnly. With both present and the planned ids equal, the
        /// result is Linked.
        /// </summary>
        private RelationshipStatus GetRelationshipStatus(Func<bool> isIncomplete, Func<bool> isMismatch)
        {
            if (Planned.OccurrenceIsEmpty() && Modelled.InstanceIsEmpty())
                return RelationshipStatus.Error;

            if (isIncomplete())
                return RelationshipStatus.Unknown;

            if (Planned.OccurrenceIsEmpty())
                return RelationshipStatus.ModelledOnly;

            if (Modelled.InstanceIsEmpty())
                return RelationshipStatus.PlannedOnly;

            if (isMismatch())
                return RelationshipStatus.LinkedWithMismatch;

            return RelationshipStatus.Linked;
        }
    }

    public static class LinkedInstancesExtensions
    {
        /// <summary>
        /// Drops links with an empty occurrence and nulls, and removes duplicates using the
        /// occurrence's own equality. The result is built into a list, so it is computed only once.
        /// </summary>
        public static IEnumerable<IPlannedOccurrence> GetPlannedOccurrences(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            return links
                .Where(l => !l.Planned.OccurrenceIsEmpty())
                .Select(g => g.Planned.Occurrence)
                .IgnoreNulls()
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// Unlike the planned side, duplicates are kept here, so the same instance seen in two
        /// links is counted twice.
        /// </summary>
        public static IEnumerable<IModelledInstance> GetModelledInstances(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            return links
                .Select(g => g.Modelled.Instance)
                .Where(i => !i.IsEmpty())
                .IgnoreNulls()
                .ToList();
        }
    }
}
