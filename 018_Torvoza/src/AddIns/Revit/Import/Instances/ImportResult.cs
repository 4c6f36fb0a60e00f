/*
 * Holds the outcome of an import: the composite command results and the request failures, each
 * passed through EnumeratedAndVerified under its parameter name at construction.
 */
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;

namespace AddIns.Revit.Import.Instances
{
    public class ImportResult
    {
        public ImportResult(IEnumerable<ICompositeCommandResult> results, 
            IEnumerable<ICommandRequestFailure> failures)
        {
            Results = results.EnumeratedAndVerified("results");
            Failures = failures.EnumeratedAndVerified("failures");
        }

        public IEnumerable<ICompositeCommandResult> Results { get; private set; }

        public IEnumerable<ICommandRequestFailure> Failures { get; private set; }
    }
}
