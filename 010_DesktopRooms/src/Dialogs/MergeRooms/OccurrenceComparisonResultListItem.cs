/*
 * List row for the merge rooms dialog, showing one occurrence comparison between a source and a
 * target room. The constructor computes all display texts and tooltips once from the two
 * occurrences and the comparison status; only IsIncluded raises change notification afterwards, so
 * later changes to the other properties will not refresh bound views. Rows start included.
 */
using Domain;
using Domain.Services;
using Frontend.WPF.ViewModel;
using Languages;

namespace Desktop.Rooms.Dialogs.MergeRooms
{
    public class OccurrenceComparisonResultListItem : ViewModelBase
    {
        private bool isIncluded;

        /// <summary>
        /// Either occurrence may be null and then yields empty text and tooltip, but both rooms and
        /// the comparison result are dereferenced and must be non-null.
        /// </summary>
        public OccurrenceComparisonResultListItem(Room sourceRoom, Room targetRoom, OccurrenceComparisonResult comparisonResult, Occurrence sourceOccurrence, Occurrence targetOccurrence)
        {
            ComparisonResult = comparisonResult;
            IsIncluded = true;
            SourceOccurrence = sourceOccurrence;
            TargetOccurrence = targetOccurrence;
            SourceOccurrenceText = GetOccurrenceText(SourceOccurrence);
            TargetOccurrenceText = GetOccurrenceText(TargetOccurrence);
            SourceOccurrenceTooltip = GetOccurrenceTooltip(SourceOccurrence);
            TargetOccurrenceTooltip = GetOccurrenceTooltip(TargetOccurrence);
            ActionToPerformText = GetActionToPerformText(comparisonResult.Status, sourceRoom, targetRoom);
            ActionToPerformTooltip = GetActionToPerformTooltip(comparisonResult.Status);
        }

        public OccurrenceComparisonResult ComparisonResult { get; }

        public bool IsIncluded
        {
            get { return isIncluded; }
            set
            {
                isIncluded = value;
                Notify(nameof(IsIncluded));
            }
        }

        public Occurrence SourceOccurrence { get; set; }
        public Occurrence TargetOccurrence { get; set; }

        public string SourceOccurrenceText { get; set; }
        public string TargetOccurrenceText { get; set; }

        public string SourceOccurrenceTooltip { get; set; }
        public string TargetOccurrenceTooltip { get; set; }

        public string ActionToPerformText { get; set; }
        public string ActionToPerformTooltip { get; set; }

        private static string GetOccurrenceText(AbstractOccurrence occurrence)
        {
            // Empty when the occurrence, its article or the article's NumberAndName is null.
            return occurrence?.Article?.NumberAndName ?? string.Empty;
        }

        private static string GetOccurrenceTooltip(Occurrence occurrence)
        {
            if (occurrence != null)
                return string.Format("{0}: {1}", Language.GetLang("LANG_OCCURRENCE_ID"), occurrence.Id);

            return string.Empty;
        }

        private static string GetActionToPerformText(OccurrenceComparisonStatus status, Room sourceRoom, Room targetRoom)
        {
            // Every {SOURCE} and {TARGET} in the status text becomes the matching room's
            // FunctionNumberAndName, or nothing when that is null.
            return MergeOccurrenceHelpers.GetStatusTextFor(status)
                .Replace("{SOURCE}", sourceRoom.FunctionNumberAndName ?? "")
                .Replace("{TARGET}", targetRoom.FunctionNumberAndName ?? "");
        }

        private static string GetActionToPerformTooltip(OccurrenceComparisonStatus status)
        {
            return MergeOccurrenceHelpers.GetDescriptionTextFor(status);
        }
    }
}
