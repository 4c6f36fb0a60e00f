/*
 * Declares the contract for importing item occurrences. GetPreview builds an IImportPreview from
 * two item ids; the preview lists command requests and request failures and carries a BeforeImport
 * action. Execute takes that preview back, and CmdExecuted publishes composite command results.
 * The delegate maps linked instance occurrences to components to import.
 */
using System;
using System.Collections.Generic;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Import;
using Integration.Import.InitialState;
using Integration.Revit;

namespace AddIns.Revit.Import.Instances.ContextItem
{
    public interface ICanImportItemOccurrences
    {
        event Action<ICompositeCommandResult> CmdExecuted;
        IImportPreview GetPreview(string mItemId, int pItemId);
        Result<Maybe<ImportResult>> Execute(IImportPreview preview);
    }

    public interface IImportPreview : ICommandExecutionPreview
    {
        Action BeforeImport { get; }
    }
    public delegate IEnumerable<ComponentToImport> MapToComponentToImport(IEnumerable<LinkedInstanceOccurrence> linkedInstances);
}
