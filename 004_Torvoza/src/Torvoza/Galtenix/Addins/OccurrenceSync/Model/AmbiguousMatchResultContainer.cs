/*
 * Reports an ambiguous-match result whose note is a fixed message asking for manual linking,
 * indented by indentLevel times indentStep spaces on its first line and after any newline.
 */
namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    /// <summary>
    ///     Container that groups together results of ambiguous matches.
    /// </summary>
    public class AmbiguousMatchResultContainer : ResultContainer
    {
        public override ResultCategory Status
        {
            get { return ResultCategory.AmbiguousMatch; }
        }

        /// <summary>
        /// Takes step before level, the reverse of DiscrepantValuesNote.AsString; only their
        /// product matters here.
        /// </summary>
        public override string GetExceptionNote(byte indentStep, byte indentLevel)
        {
            const string Header = "It is not clear what objects match the planned occurrence(s). Please link objects of that type to the occurrence(s) manually.";
            return new string(' ', indentLevel * indentStep) +
                   Header.Replace("\n", "\n" + new string(' ', indentLevel * indentStep));
        }
    }
}
