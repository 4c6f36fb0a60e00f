/*
 * Contract for importing planned item occurrences in two steps. GetPreview builds the commands and
 * failures for an external and a galtenix item id, and Execute runs a preview, producing an
 * optional ImportResult inside a Result.
 */
using Domain;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Import;
using Integration.Import.InitialState;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ComponentLinking;
using Torvoza.Galtenix.Revit.ComponentLinking.Services;
using System;
using System.Collections.Generic;
using Occurrence = Domain.Occurrence;

namespace AddIns.Revit.Import.Instances.ContextItem
{
    public interface IImportItemOccurrences
    {
        /// <summary>
        /// Raised with the composite result of executed commands.
        /// </summary>
        event Action<ICompositeCommandResult> CmdExecuted;
        IImportPreview GetPreview(string externalItemId, int galtenixItemId);
        Result<Maybe<ImportResult>> Execute(IImportPreview preview);
        IEnumerable<Tuple<Occurrence, IRevitInstance>> GetCurrentState(string mItemId, int pItemId);
    }

    public interface IImportPreview : ICommandExecutionPreview
    {
        /// <summary>
        /// Action to run ahead of the import itself.
        /// </summary>
        Action BeforeImport { get; }
    }

    /// <summary>
    /// Maps linked instance occurrences to the components to import.
    /// </summary>
    public delegate IEnumerable<ComponentToImport>
        MapToComponentToImport(IEnumerable<LinkedInstanceOccurrence> linkedInstances);
}
