/*
 * Turns import outcomes into localized text and a Revit TaskDialog. ImportResultConverter builds
 * three separate pieces of text. The first summarizes creation and synchronization events from
 * successful composite results. The second lists skipped actions taken from request failures. The
 * third lists each failing composite with its failed parts. ImportResultPresenter picks a heading
 * from these outcomes and puts the summary and the skipped actions in the main content. It puts
 * errors in the expanded content and switches to the warning icon when either of the last two
 * texts is non-empty. GetCompleteResultAsString joins the same three pieces as plain text across
 * several ImportResult objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.Revit.UI;
using Infrastructure.Integration.Commands;
using Languages;

namespace AddIns.Revit.Import.Instances
{
    public class ImportResultPresenter
    {
        public void ShowImportResult(string title, IEnumerable<ICompositeCommandResult> results, IEnumerable<ICommandRequestFailure> failures)
        {
            // All returns true for an empty sequence, so a run with no results and no failures
            // counts as fully successful.
            bool allActionsRequestedPerformed = !failures.Any();
            bool allCommandExecutionSucceeded = results.All(r => r.IsSuccessful);

            // Any failed result gives LANG_COMPLETED_WITH_ERRORS, whatever the failures are. All
            // results succeeding with some skipped requests gives LANG_DONE_ACTIONS_SKIPPED.
            // Everything succeeding with nothing skipped gives LANG_END.
            var td = new TaskDialog(title)
            {
                MainInstruction = allCommandExecutionSucceeded ? allActionsRequestedPerformed ? Language.GetLang("LANG_END") : Language.GetLang("LANG_DONE_ACTIONS_SKIPPED") :Language.GetLang("LANG_COMPLETED_WITH_ERRORS"),
                CommonButtons = TaskDialogCommonButtons.Close,
                MainContent = ImportResultConverter.CommandResultsSummary(results)
            };

            // An empty string means nothing was skipped, and the dialog then keeps its default
            // icon.
            string skippedActionsStr = ImportResultConverter.CommandRequestsFailures(failures);
            if (!string.IsNullOrEmpty(skippedActionsStr))
            {
                td.MainContent += skippedActionsStr;
                td.MainIcon = TaskDialogIcon.TaskDialogIconWarning;
            }

            string errorStr = ImportResultConverter.CommandResultErrors(results);
            if (!string.IsNullOrEmpty(errorStr))
            {
                // Errors go into ExpandedContent, so they stay hidden until the user expands the
                // dialog, while the summary stays visible.
                td.ExpandedContent += errorStr;
                td.MainIcon = TaskDialogIcon.TaskDialogIconWarning;
            }

            td.Show();
        }
    }

    public static class ImportResultConverter
    {
        /// <summary>
        /// Results and failures from all imports are flattened first, so the counts in each section
        /// cover the whole batch rather than one import at a time.
        /// </summary>
        public static string GetCompleteResultAsString(IList<ImportResult> importResults)
        {
            var resultSummary = new StringBuilder();
            resultSummary.AppendLine(CommandResultsSummary(importResults.SelectMany(x => x.Results)));

            string skippedActionsStr = CommandRequestsFailures(importResults.SelectMany(x => x.Failures));
            if (!string.IsNullOrEmpty(skippedActionsStr))
            {
                resultSummary.AppendLine(skippedActionsStr);
            }

            string errorStr = CommandResultErrors(importResults.SelectMany(x => x.Results));
            if (!string.IsNullOrEmpty(errorStr))
            {
                resultSummary.AppendLine(errorStr);
            }

            return resultSummary.ToString();
        }

        public static string CommandRequestsFailures(IEnumerable<ICommandRequestFailure> commandRequestFailures)
        {
            List<ICommandRequestFailure> failures = commandRequestFailures.ToList();
            if (!failures.Any())
            {
                return string.Empty;
            }

            var resultStr = new StringBuilder();
            // The localized header receives the number of failures as {0}. Each failure then gets
            // its own line in the form "object": "reason".
            resultStr.AppendFormat(Language.GetLang("LANG_SKIPPED_ACTION") + Environment.NewLine, failures.Count);
            foreach (ICommandRequestFailure t in failures)
            {
                resultStr.AppendFormat("\"{0}\": \"{1}\".", t.DomainObjectDescription, t.ErrorDescription);
                resultStr.AppendLine();
            }

            return resultStr.ToString();
        }

        /// <summary>
        /// Only unsuccessful composites are listed. Each one gets a header line with its request
        /// type name, GlobalId and number of failed parts, followed by one bullet per failed part.
        /// For example, one composite with 2 failing parts produces the count line, one header and
        /// 2 bullets.
        /// </summary>
        public static string CommandResultErrors(IEnumerable<ICompositeCommandResult> results)
        {
            List<ICompositeCommandResult> failures = results.Where(r => !r.IsSuccessful).ToList();
            if (!failures.Any())
            {
                return string.Empty;
            }

            var resultStr = new StringBuilder();
            resultStr.AppendFormat($"{failures.Count} { Language.GetLang("LANG_ERRORS_FOUND") }!{Environment.NewLine}");
            foreach (ICompositeCommandResult failure in failures)
            {
                List<ICommandResult> basicFailures =
                    failure.PartResults.Where(r => !r.IsSuccessful).ToList();

                // The localized pattern receives the type name as {0}, GlobalId as {1}, the
                // failed-part count as {2} and a newline as {3}.
                resultStr.AppendFormat(Language.GetLang("LANG_ERROR_FAILED_WITH_ERRORS"),
                    failure.Request.GetType().Name, failure.Request.GlobalId, basicFailures.Count,
                    Environment.NewLine);

                foreach (ICommandResult err in basicFailures)
                {
                    resultStr.AppendFormat("   * {0}  [{1} ({2})]{3}",
                        err.ErrorDescription, err.Request.GetType().Name, err.Request.GlobalId,
                        Environment.NewLine);
                }
            }

            return resultStr.ToString();
        }

        /// <summary>
        /// Only events from successful composites are counted, so events raised by parts of a
        /// failed composite never appear in the summary.
        /// </summary>
        public static string CommandResultsSummary(IEnumerable<ICompositeCommandResult> results)
        {
            List<ICommandEvent> commandEvents = results
                .Where(r => r.IsSuccessful)
                .SelectMany(r => r.PartResults)
                .SelectMany(res => res.ExecutionResult.Events)
                .ToList();

            var str = new StringBuilder();

            // The system line is written only when at least one SystemSynchronized event exists.
            // For example, 3 SystemCreated events with no SystemSynchronized event produce no
            // system line at all.
            if (commandEvents.OfType<Integration.Import.SystemSynchronized>().Any())
            {
                int cnt = commandEvents.OfType<Integration.Import.SystemCreated>().Count();
                if (cnt > 0)
                {
                    str.Append(string.Format(Language.GetLang("LANG_SYSTEMS_CREATED"), cnt));
                    str.Append(" ");
                }

                cnt = commandEvents.OfType<Integration.Import.SystemSynchronized>().Count();
                if (cnt > 0)
                {
                    str.Append(string.Format(Language.GetLang("LANG_SYSTEMS_SYNCHRONIZED"), cnt));
                    str.Append(" ");
                }

                str.AppendLine();
            }

            // The occurrence line follows the same gate: created and deleted counts appear only
            // when at least one OccurrenceSynchronized event exists.
            if (commandEvents.OfType<Integration.Import.OccurrenceSynchronized>().Any())
            {
                int cnt = commandEvents.OfType<Integration.Import.OccurrenceCreated>().Count();
                if (cnt > 0)
                {
                    str.Append(string.Format(Language.GetLang("LANG_OCCURRENCES_CREATED"), cnt));
                    str.Append(" ");
                }

                cnt = commandEvents.OfType<Integration.Import.OccurrenceDeleted>().Count();
                if (cnt > 0)
                {
                    str.Append(string.Format(Language.GetLang("LANG_OCCURRENCES_DELETED"), cnt));
                    str.Append(" ");
                }

                cnt = commandEvents.OfType<Integration.Import.OccurrenceSynchronized>().Count();
                if (cnt > 0)
                {
                    str.Append(string.Format(Language.GetLang("LANG_OCCURRENCES_SYNCHRONIZED"), cnt));
                    str.Append(" ");
                }

                str.AppendLine();
            }

            return str.ToString();
        }
    }
}
