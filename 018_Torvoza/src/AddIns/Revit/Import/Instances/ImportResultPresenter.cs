/*
 * Shows the outcome of an import in a Revit TaskDialog. ShowImportResult picks a localized
 * headline from two checks: whether every result succeeded and whether any request failed. It
 * fills the main content with counts of events from successful results and appends request
 * failures to that content. Details of failed results go into the expanded content. Either kind of
 * problem switches the icon to a warning. Each text part comes from a private helper that returns
 * an empty string when it has nothing to report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.Revit.UI;
using Infrastructure.Integration.Commands;
using Integration.Import;
using Torvoza.Galtenix.Language;

namespace AddIns.Revit.Import.Instances
{
    public class ImportResultPresenter
    {
        public void ShowImportResult(string title,
            IEnumerable<ICompositeCommandResult> results,
            IEnumerable<ICommandRequestFailure> failures)
        {
            // Both sequences are enumerated again by the helpers below, so callers must pass
            // sequences that can be read more than once.
            var hasNoFailures = !failures.Any();
            var areAllResultsSuccessful = results.All(r => r.IsSuccessful);

            var dlg = new TaskDialog(title);
            // All results successful with no failures gives LANG_END, and all successful with some
            // failures gives LANG_DONE_ACTIONS_SKIPPED. Any unsuccessful result gives
            // LANG_COMPLETED_WITH_ERRORS whatever the failures. An empty results list counts as
            // all successful.
            dlg.MainInstruction = 
                areAllResultsSuccessful 
                    ? ( hasNoFailures 
                        ? Language.GetLang("LANG_END") 
                        : Language.GetLang("LANG_DONE_ACTIONS_SKIPPED") ) 
                : (  Language.GetLang("LANG_COMPLETED_WITH_ERRORS"));
            dlg.CommonButtons = TaskDialogCommonButtons.Close;
            dlg.MainContent = CommandResultsSummary(results);

            string requestsFailures = CommandRequestsFailures(failures);
            if (!string.IsNullOrEmpty(requestsFailures))
            {
                dlg.MainContent += requestsFailures;
                dlg.MainIcon = TaskDialogIcon.TaskDialogIconWarning;
            }

            string viewErrors = CommandResultErrors(results);
            if (!string.IsNullOrEmpty(viewErrors))
            {
                // Appending works even if ExpandedContent is still unset, since string
                // concatenation treats null as empty.
                dlg.ExpandedContent += viewErrors;
                dlg.MainIcon = TaskDialogIcon.TaskDialogIconWarning;
            }

            dlg.Show();
        }

        private static string CommandRequestsFailures(IEnumerable<ICommandRequestFailure> commandRequestFailures)
        {
            // Materialized once so the count in the header and the loop below read the same items.
            var failures = commandRequestFailures.ToList();
            if (!failures.Any()) 
                return string.Empty;

            var sb = new StringBuilder();
            // LANG_SKIPPED_ACTION is used as a format string with the failure count as {0}. It is
            // followed by a newline and then one quoted "object": "error". line per failure.
            sb.AppendFormat(Language.GetLang("LANG_SKIPPED_ACTION") + System.Environment.NewLine, failures.Count);
            foreach (var f in failures)
            {
                sb.AppendFormat("\"{0}\": \"{1}\".", f.DomainObjectDescription, f.ErrorDescription);
                sb.AppendLine();
            }
            return sb.ToString();
        }

        private static string CommandResultErrors(IEnumerable<ICompositeCommandResult> results)
        {
            var failedResults = results.Where(r => !r.IsSuccessful).ToList();
            if (!failedResults.Any())
                return string.Empty;

            var sb = new StringBuilder();
            // With two failed results this writes "2 <errors found>!" plus a newline. Each failed
            // result then gets a LANG_ERROR_FAILED_WITH_ERRORS line, formatted with the request
            // type name, its global id, the number of failed parts and a newline as {0} to {3}.
            // One bullet follows for each failed part.
            sb.AppendFormat("{0} {1}!{2}", failedResults.Count, Language.GetLang("LANG_ERRORS_FOUND"), System.Environment.NewLine);
            foreach (var r in failedResults)
            {
                var errors = r.PartResults.Where(res => !res.IsSuccessful).ToList();

                sb.AppendFormat(Language.GetLang("LANG_ERROR_FAILED_WITH_ERRORS"),
                                    r.Request.GetType().Name, r.Request.GlobalId, errors.Count, Environment.NewLine);
               
                foreach (var err in errors)
                {
                    sb.AppendFormat("   * {0}  [{1} ({2})]{3}",
                                        err.ErrorDescription, err.Request.GetType().Name, err.Request.GlobalId, Environment.NewLine);
                }
            }

            return sb.ToString();
        }

        private static string CommandResultsSummary(IEnumerable<ICompositeCommandResult> results)
        {
            // Only successful composite results contribute; the events of all their part results
            // are flattened into one list.
            var events = results
                            .Where(r => r.IsSuccessful)
                            .SelectMany(r => r.PartResults)
                            .SelectMany(res => res.ExecutionResult.Events)
                            .ToList();

            var sb = new StringBuilder();


            // System counts are written only when at least one SystemSynchronized event exists, so
            // SystemCreated events alone produce no line.
            if (events.OfType<SystemSynchronized>().Any())
            {
                var systemsCreated = events.OfType<SystemCreated>().Count();
                if (systemsCreated > 0)
                {
                	sb.Append(string.Format(Language.GetLang("LANG_SYSTEMS_CREATED"), systemsCreated));
                }

                var systemsSynchronized = events.OfType<SystemSynchronized>().Count();
                if (systemsSynchronized > 0)
                {
                	sb.Append(string.Format(Language.GetLang("LANG_SYSTEMS_SYNCHRONIZED"), systemsSynchronized));
                }
                sb.AppendLine();
            }
            // Likewise, occurrence created and deleted counts appear only when at least one
            // OccurrenceSynchronized event exists. Each section ends with its own newline.
            if (events.OfType<OccurrenceSynchronized>().Any())
            {
                var countOccurrencesCreated = events.OfType<OccurrenceCreated>().Count();
                if (countOccurrencesCreated > 0)
                {
                	sb.Append(string.Format(Language.GetLang("LANG_OCCURRENCES_CREATED"), countOccurrencesCreated  ));
                }
                var countOccurrencesDeleted = events.OfType<OccurrenceDeleted>().Count();
                if (countOccurrencesDeleted > 0)
                {
                	sb.Append(string.Format(Language.GetLang("LANG_OCCURRENCES_DELETED"),countOccurrencesDeleted ));
                }
                var countOccurrencesSynchronized = events.OfType<OccurrenceSynchronized>().Count();
                if (countOccurrencesSynchronized > 0)
                {
                	sb.Append(string.Format(Language.GetLang("LANG_OCCURRENCES_SYNCHRONIZED"), countOccurrencesSynchronized));
                }
                sb.AppendLine();
            }
            return sb.ToString();
        }
    }
}
