/*
 * Turns an OccurrenceComparisonStatus into localized text. The action text and the description
 * text each look up a language key in a fixed static dictionary and pass that key to
 * Language.GetLang. Both dictionaries are built once and are keyed by the same ten statuses.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Languages;
using static Domain.OccurrenceComparisonStatus;

namespace Domain
{
    public static class MergeOccurrenceHelpers
    {
        public static string GetStatusTextFor(OccurrenceComparisonStatus status)
        {
            // The dictionary indexer throws KeyNotFoundException for a status that has no entry.
            return Language.GetLang(OccurrenceComparisonStatusToAction[status]);
        }

        /// <summary>
        /// Same lookup pattern as GetStatusTextFor, but against the description map, so it fails
        /// the same way on an unmapped status.
        /// </summary>
        public static string GetDescriptionTextFor(OccurrenceComparisonStatus status)
        {
            return Language.GetLang(OccurrenceComparisonStatusToDescription[status]);
        }

        /// <summary>
        /// Several statuses share an action key: SourceAndTargetChanged, Indeterminate and
        /// SourceIsSystemComponentAndTargetChanged all use the indeterminate actions, and
        /// OnlySourceChanged uses the source-equals-target actions.
        /// </summary>
        private static IReadOnlyDictionary<OccurrenceComparisonStatus, string> OccurrenceComparisonStatusToAction { get; } =
            new Dictionary<OccurrenceComparisonStatus, string>
            {
                [OnlyExistsForSource] = "LANG_ONLY_EXISTS_FOR_SOURCE_ACTIONS",
                [OnlyExistsForTarget] = "LANG_ONLY_EXISTS_FOR_TARGET_ACTIONS",
                [SourceEqualsTarget] = "LANG_SOURCE_EQUALS_TARGET_ACTIONS",
                [SourceExistsTargetDeleted] = "LANG_SOURCE_EXISTS_TARGET_DELETED_ACTIONS",
                [SourceDeletedTargetExist] = "LANG_SOURCE_DELETED_TARGET_EXISTS_ACTIONS",
                [SourceAndTargetChanged] = "LANG_INDETERMINATE_ACTIONS",
                [OnlySourceChanged] = "LANG_SOURCE_EQUALS_TARGET_ACTIONS",
                [OnlyTargetChanged] = "LANG_ONLY_TARGET_CHANGED_ACTIONS",
                [Indeterminate] = "LANG_INDETERMINATE_ACTIONS",
                [SourceIsSystemComponentAndTargetChanged] = "LANG_INDETERMINATE_ACTIONS",
            };

        /// <summary>
        /// Unlike the action map, each status here has its own description key, so two statuses
        /// that show the same action text can still show different descriptions.
        /// </summary>
        private static IReadOnlyDictionary<OccurrenceComparisonStatus, string> OccurrenceComparisonStatusToDescription { get; } =
            new Dictionary<OccurrenceComparisonStatus, string>
            {
                [OnlyExistsForSource] = "LANG_ONLY_EXISTS_FOR_SOURCE_DESCRIPTION",
                [OnlyExistsForTarget] = "LANG_ONLY_EXISTS_FOR_TARGET_DESCRIPTION",
                [SourceEqualsTarget] = "LANG_SOURCE_EQUALS_TARGET_DESCRIPTION",
                [SourceExistsTargetDeleted] = "LANG_SOURCE_EXISTS_TARGET_DELETED_DESCRIPTION",
                [SourceDeletedTargetExist] = "LANG_SOURCE_DELETED_TARGET_EXISTS_DESCRIPTION",
                [SourceAndTargetChanged] = "LANG_SOURCE_AND_TARGET_CHANGED_DESCRIPTION",
                [OnlySourceChanged] = "LANG_ONLY_SOURCE_CHANGED_DESCRIPTION",
                [OnlyTargetChanged] = "LANG_ONLY_TARGET_CHANGED_DESCRIPTION",
                [Indeterminate] = "LANG_INDETERMINATE_DESCRIPTION",
                [SourceIsSystemComponentAndTargetChanged] = "LANG_SOURCE_IS_SYSTEM_COMPONENT_AND_TARGET_CHANGE_DESCRIPTION",
            };
    }
}
