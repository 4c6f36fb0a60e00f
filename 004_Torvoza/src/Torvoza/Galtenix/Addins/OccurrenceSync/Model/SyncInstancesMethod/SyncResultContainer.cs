/*
 * Pairs the change counts of one sync with its result notes. EvaluationResult, marked obsolete,
 * holds a passed, warning or rejected status together with an error message.
 */
namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model.SyncInstancesMethod
{
    public class SyncResultContainer
    {
        public SyncChanges Changes { get; set; }

        public ResultContainerTotal ResultNotes { get; set; }
    }

    [System.Obsolete(@"Came from the previous refactoring stage.")]
    public class EvaluationResult
    {
        public Status CheckStatus { get; set; }

        public string ErrorMessage { get; set; }

        public enum Status
        {
            Passed,

            WithWarning,

            Rejected
        }
    }
}
