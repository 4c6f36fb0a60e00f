/*
 * Wraps a free-text message as a result whose status is always GeneralError; severity is Error
 * unless isError is false, which makes it a Warning.
 */
namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    /// <summary>
    ///     Represents a general error that happened during processing.
    /// </summary>
    public class GeneralErrorResultContainer : ResultContainer
    {
        private readonly string errorDescription;
        private readonly bool isError;

        public GeneralErrorResultContainer(string errorDescription, bool isError = true)
        {
            this.errorDescription = errorDescription;
            this.isError = isError;
        }

        public override ResultCategory Status
        {
            get { return ResultCategory.GeneralError; }
        }

        public override ResultSeverity Severity
        {
            get { return isError ? ResultSeverity.Error : ResultSeverity.Warning; }
        }

        /// <summary>
        /// Indents the first line and each line after '\n' by indentLevel times indentStep spaces;
        /// e.g. level 2 with step 3 gives 6 spaces.
        /// </summary>
        public override string GetExceptionNote(byte indentStep, byte indentLevel)
        {
            return new string(' ', indentLevel * indentStep) +
                   errorDescription.Replace("\n", "\n" + new string(' ', indentLevel * indentStep));
        }
    }
}
