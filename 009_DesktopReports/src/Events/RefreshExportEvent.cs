/*
 * Immutable message carrying one AdvancedEditorChangeType, fixed at construction and exposed
 * read-only.
 */
namespace Desktop.Reports.Events
{
    public class RefreshExportEvent
    {
        public AdvancedEditorChangeType ChangeType { get; }

        public RefreshExportEvent(AdvancedEditorChangeType changeType)
        {
            ChangeType = changeType;
        }
    }
}
