/*
 * Holds the predicates and id lookups that classify the links of one planned occurrence, plus the
 * factory that uses them to choose a group type. The FromInstances lookups read the Modelled side
 * of each link, and the FromOccurrences lookups read the Planned side. Each common-id lookup
 * returns a value only when exactly one distinct value exists, and otherwise returns the type's
 * Empty. The group constructors rerun the same predicates as guards, so the factory's choice and
 * each constructor's check must stay in agreement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Components.Concepts;

namespace Integration.Components.Grouping
{
    public static class OccurrenceGroupExtensions
    {
        /// <summary>
        /// True only when every link has a planned article on both sides, and both the planned
        /// article ids and the modelled article ids differ between the two sides. Because it uses
        /// All, an empty sequence gives true.
        /// </summary>
        public static bool IsFamilyTypeReplaced(this IEnumerable<LinkedInstanceOccurrence> linkedOccurrences)
        {
            return linkedOccurrences.All(o =>
                                             {
                                                 var hasPlannedArticle = !o.Planned.Article.Planned.Id.IsEmpty();
                                                 var hasModelledModelledArticle = !o.Modelled.Article.Planned.Id.IsEmpty();
                                                 var plannedArticleIdsAreDifferent = !o.Planned.Article.Planned.Id.Equals(o.Modelled.Article.Planned.Id);
                                                 var modelledArticleIdsAreDifferent = !o.Planned.Article.Modelled.Id.Equals(o.Modelled.Article.Modelled.Id);
                                                 return modelledArticleIdsAreDifferent && plannedArticleIdsAreDifferent && hasModelledModelledArticle && hasPlannedArticle;
                                             });
        }
        
        public static bool IsLinkedArticle(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            return links.IsLinkedWithArticleMatch() || links.IsLinkedWithArticleMismatch();
        }
        
        public static bool IsPlannedOnlyOccurrence(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            // Needs every link to lack a modelled instance and at least one to have a planned
            // occurrence, so an empty sequence is false here and in IsModelledOnlyInstances.
            return links.All(r => r.Modelled.InstanceIsEmpty()) && links.Any(l => !l.Planned.OccurrenceIsEmpty());
        }

        public static bool IsModelledOnlyInstances(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            return links.All(r => r.Planned.OccurrenceIsEmpty()) && links.Any(l => !l.Modelled.InstanceIsEmpty());
        }

        public static IEnumerable<PlannedRoomId> GetPlannedRoomIdsFromInstances(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            return links.Select(g => g.Modelled.Space.Planned.Id).ToArray();
        }

        public static IEnumerable<PlannedArticleId> GetPlannedArticleIdsFromInstances(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            return links.Select(g => g.Modelled.Article.Planned.Id).ToArray();
        }

        public static IEnumerable<PlannedArticleId> GetPlannedArticleIdsFromOccurrences(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            return links.Select(g => g.Planned.Article.Planned.Id).ToArray();
        }

        public static IEnumerable<PlannedSystemId> GetPlannedSystemIdsFromInstances(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            return links.Select(g => g.Modelled.System.Planned.Id).ToArray();
        }

        public static bool HasCommonRoomId(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            // Empty input gives zero distinct ids, so the result is false; ids are compared by the
            // type's default equality.
            return links.GetPlannedRoomIdsFromInstances().Distinct().Count() == 1;
        }

        public static PlannedRoomId GetCommonRoomId(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            // Example: rooms [R1, R1] give R1, while [R1, R2] or no links at all give
            // PlannedRoomId.Empty.
            return links.HasCommonRoomId() 
                ? links.GetPlannedRoomIdsFromInstances().First() 
                : PlannedRoomId.Empty;
        }

        public static bool HasCommonArticleIdFromInstances(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            return links.GetPlannedArticleIdsFromInstances().Distinct().Count() == 1;
        }

        public static bool HasCommonArticleIdFromOccurrences(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            return links.GetPlannedArticleIdsFromOccurrences().Distinct().Count() == 1;
        }

        public static PlannedArticleId GetCommonArticleIdFromInstances(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            return links.HasCommonArticleIdFromInstances()
                ? links.GetPlannedArticleIdsFromInstances().First()
                : PlannedArticleId.Empty;
        }

        // Gets an article id from an occurrence
        public static PlannedArticleId GetCommonArticleIdFromOccurrences(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            return links.HasCommonArticleIdFromOccurrences()
                ? links.GetPlannedArticleIdsFromOccurrences().First()
                : PlannedArticleId.Empty;
        }

        public static bool HasCommonSystemId(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            return links.GetPlannedSystemIdsFromInstances().Distinct().Count() == 1;
        }

        public static PlannedSystemId GetCommonSystemId(this IEnumerable<LinkedInstanceOccurrence> links)
        {
            return links.HasCommonSystemId() ? links.GetPlannedSystemIdsFromInstances().First() : PlannedSystemId.Empty;
        }
    }

    public class OccurrenceGroupFactory : IOccurrenceGroupFactory
    {
        public OccurrenceGroup BuildFrom(IEnumerable<LinkedInstanceOccurrence> links)
        {
            // The links are read into an array once so every predicate below sees the same set.
            // The first matching check decides the type, so a set that meets several predicates
            // gets the earlier one.
            var linkedInstances = links.ToArray();
            if (linkedInstances.IsModelledOnlyInstances())
            {
                return new ModelledOnlyOccurrenceGroup(linkedInstances);
            }

            if (linkedInstances.IsPlannedOnlyOccurrence())
            {
                return new PlannedOnlyOccurrenceGroup(linkedInstances);
            }

            // If all links are Linked, the set becomes a LinkedOccurrenceGroup; any
            // LinkedWithMismatch link makes it a mismatch group. Links with some other status and
            // no mismatch fail this check and fall through to the family-type check.
            if (linkedInstances.IsLinkedArticle())
            {
                // Because IsLinkedArticle passed, any link that is not Linked means at least one
                // link has a mismatch.
                if (!linkedInstances.IsLinkedWithArticleMatch())
                {
                    return new LinkedWithArticleMismatchOccurrenceGroup(linkedInstances);
                }
                return new LinkedOccurrenceGroup(linkedInstances);
            }

            if (linkedInstances.IsFamilyTypeReplaced())
            {
                return new ReplacedFamilyTypeGroup(linkedInstances);
            }

            throw new OccurrenceGroupUnknownException("Occurrence Group should be either a ModelledOnlyOccurrenceGroup, a PlannedOnlyOccurrenceGroup, a LinkedWithArticleMismatchOccurrenceGroup or a LinkedOccurrenceGroup");
        }
    }
}
