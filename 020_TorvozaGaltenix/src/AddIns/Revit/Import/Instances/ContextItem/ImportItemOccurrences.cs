/*
 * Drives the import of one article's occurrences from the Revit model. GetPreview loads the
 * matched instance–occurrence state and builds the command preview from it. It also attaches a
 * deferred step that creates missing shared parameters on the found Revit elements. Execute runs
 * that step first, then the preview's commands. GetCurrentState separately yields the active
 * occurrence–instance pairs. Command results from the executor are re-raised through this class's
 * own CmdExecuted event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Import;
using Integration.Import.Services;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ComponentLinking;

namespace AddIns.Revit.Import.Instances.ContextItem
{
    public class ImportItemOccurrences : ICanImportItemOccurrences
    {
        private readonly CurrentStateProvider currentStateProvider;
        private readonly ImportPreviewProvider previewProvider;

        private readonly ImportExecutor commandExecutor;
        private readonly ICanCreateMissingSharedParameters createInstanceParametersService;
        private readonly InstancesManager instanceManager;
        private readonly OccurrencesManager occurrenceManager;

        public ImportItemOccurrences(CurrentStateProvider currentStateProvider, ImportPreviewProvider previewProvider,
            ImportExecutor commandExecutor, ICanCreateMissingSharedParameters createInstanceParametersService,
            InstancesManager instanceManager, OccurrencesManager occurrenceManager)
        {
            this.createInstanceParametersService = createInstanceParametersService;
            this.instanceManager = instanceManager;
            this.occurrenceManager = occurrenceManager;
            this.currentStateProvider = currentStateProvider;
            this.previewProvider = previewProvider;
            this.commandExecutor = commandExecutor;
            // Forwards each executed command result to subscribers of this class. The handler
            // reads CmdExecuted at the moment it is called, so subscribers added after
            // construction are still reached.
            this.commandExecutor.CmdExecuted += (Action<ICompositeCommandResult>)(cmdResult => CmdExecuted?.Invoke(cmdResult));
        }

        #region Public Events

        public event Action<ICompositeCommandResult> CmdExecuted;

        #endregion

        #region Public Methods

        public IImportPreview GetPreview(string mItemId, int pItemId)
        {
            var currentImportState = currentStateProvider
                .GetCurrentState(mItemId, pItemId)
                .ToList();

            // Empty ids are skipped before lookup, so only modelled instances that have an id are
            // resolved to their Revit elements.
            var allInstances = currentImportState.GetModelledInstances()
                .Select(x => x.Id)
                .Where(id => !id.IsEmpty())
                .Select(id => ((IInstancesManager<RevitInstance>)instanceManager).GetByID(id).RevitElement)
                .ToList();

            // Nothing runs here: parameter creation is deferred until Execute calls BeforeImport.
            // The action runner passed in simply invokes each action directly.
            Action beforeImport = () => createInstanceParametersService
                .CreateParameters(allInstances, (Action<Action>)(action => action()));

            // The preview is built from the same state snapshot that produced allInstances.
            var commandPreview = previewProvider.GetPreview(currentImportState);

            return new Preview(
                commandPreview)
            {
                BeforeImport = beforeImport
            };
        }

        /// <summary>
        /// This is a lazy iterator. The state is loaded only when enumeration starts, and it is
        /// loaded again on each new enumeration.
        /// </summary>
        public IEnumerable<Tuple<Occurrence, RevitInstance>> GetCurrentState(
            string mItemId, int pItemId)
        {
            // Keeps only the pairs where both the modelled instance and the planned occurrence are
            // Active.
            var occurrencesAndInstancesPlacedInModel = currentStateProvider
                .GetCurrentState(mItemId, pItemId)
                .Where(x => x.Modelled.Instance.Status == RequestStatus.Active
                            && x.Planned.Occurrence.Status == RequestStatus.Active);

            foreach (var item in occurrencesAndInstancesPlacedInModel)
            {
                // Each pair is re-read through the managers to return the full occurrence and
                // Revit instance.
                var occurrence = occurrenceManager.GetByID(item.Planned.Occurrence.Id);
                var instance = ((IInstancesManager<RevitInstance>)instanceManager).GetByID(item.Modelled.Instance.Id);
                yield return Tuple.Create(occurrence, instance);
            }
        }

        public Result<Maybe<ImportResult>> Execute(IImportPreview preview)
        {
            // Runs first, so parameter creation happens before any of the preview's commands.
            preview.BeforeImport();

            var res = commandExecutor.ExecuteCommands(preview.Commands);

            // An execution failure is passed on as an error carrying the executor's exception.
            if (!res.HasValue) return Result<Maybe<ImportResult>>.Error(res.Exception);

            // No executed commands and no request failures means nothing was imported. That case
            // is reported as Nothing rather than as an empty ImportResult.
            if (!res.Value.Any() && !preview.CommandRequestFailures.Any()) return
                Result<Maybe<ImportResult>>.OK(Maybe<ImportResult>.Nothing);
            
            return Result<Maybe<ImportResult>>.OK(new ImportResult(res.Value, preview.CommandRequestFailures));
        }
        #endregion

        /// <summary>
        /// Adapts the command preview to IImportPreview by adding the BeforeImport step. Commands
        /// and CommandRequestFailures read straight through to the wrapped preview.
        /// </summary>
        private class Preview : IImportPreview, ICommandExecutionPreview
        {
            private readonly ICommandExecutionPreview preview;
            /// <summary>
            /// Defaults to a no-op, so Execute can call it even when no step was assigned.
            /// </summary>
            public Action BeforeImport { get; set; } = () => { };

            public Preview(ICommandExecutionPreview preview)
            {
                this.preview = preview;
            }

            public IEnumerable<ICommandRequest> Commands => preview.Commands;
            public IEnumerable<ICommandRequestFailure> CommandRequestFailures => preview.CommandRequestFailures;
        }
    }
}
