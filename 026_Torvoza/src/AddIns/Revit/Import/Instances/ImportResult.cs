/*
 * Bundles the composite command results and the request failures of one import run so they can be
 * summarized together; the constructor passes both sequences through EnumeratedAndVerified before
 * storing them.
 */
using System.Collections.Generic;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;

namespace AddIns.Revit.Import.Instances
{
    public class ImportResult
    {
        public ImportResult(IEnumerable<ICompositeCommandResult> results, IEnumerable<ICommandRequestFailure> failures)
        {
            Results = results.EnumeratedAndVerified("results");
            Failures = failures.EnumeratedAndVerified("failures");
        }

        public IEnumerable<ICompositeCommandResult> Results { get; }
        public IEnumerable<ICommandRequestFailure> Failures { get; }
    }
}
