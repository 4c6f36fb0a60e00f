/*
 * Coordinates the instance import for a single item. It reads the current links between modelled
 * instances and planned occurrences, turns them into a preview of commands, and executes that
 * preview. GetPreview loads the links once and captures them in the preview's BeforeImport step,
 * which creates shared parameters for those instances; Execute runs that step before the commands.
 * Command results bubble up from the executor through this class's own CmdExecuted event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Domain;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Import;
using Torvoza.Galtenix.Revit.Classes;
using Occurrence = Domain.Occurrence;

namespace AddIns.Revit.Import.Instances.ContextItem
{
    public class ImportItemOccurrences : IImportItemOccurrences
    {
        private readonly CurrentStateProvider currentStateProvider;
        private readonly ImportPreviewProvider previewProvider;
        private readonly ImportExecutor commandExecutor;
        private readonly IInstancesManager<IRevitInstance> instanceManager;
        private readonly Integration.Import.Services.OccurrencesManager occurrencesManager;
        private readonly ICreateSharedParametersService createInstanceParametersService;
        public event Action<ICompositeCommandResult> CmdExecuted;

        public ImportItemOccurrences(
            CurrentStateProvider currentStateProvider,
            ImportPreviewProvider previewProvider,
            ImportExecutor commandExecutor,
            ICreateSharedParametersService createInstanceParametersService,
            Integration.Import.Services.OccurrencesManager occurrencesManager,
            IInstancesManager<IRevitInstance> instanceManager)
        {
            this.currentStateProvider = currentStateProvider;
            this.previewProvider = previewProvider;
            this.commandExecutor = commandExecutor;
            this.occurrencesManager = occurrencesManager;
            this.instanceManager = instanceManager;
            this.createInstanceParametersService = createInstanceParametersService;
            // Re-raises each executor result through this class's event, so callers only need to
            // subscribe here; the handler is never detached in this class.
            commandExecutor.CmdExecuted +=
                (ICompositeCommandResult cmdResult) =>
                {
                    CmdExecuted?.Invoke(cmdResult);
                };
        }

        /// <summary>
        /// Lazily yields one pair for each link whose modelled instance and planned occurrence are
        /// both in Created status, with the occurrence and the instance fetched by id from their
        /// managers; a link with any other status on either side is skipped.
        /// </summary>
        public IEnumerable<Tuple<Occurrence, IRevitInstance>> GetCurrentState(String mItemId, int pItemId)
        {
            var linked = currentStateProvider
                .GetCurrentState((ModelledArticleExtId)mItemId, (PlannedArticleExtId)pItemId)
                .Where(x => x.Modelled.Instance.Status == RequestStatus.Created 
                && x.Planned.Occurrence.Status == RequestStatus.Created);
           foreach (var instance in linked)
           {
               yield return Tuple.Create(occurrencesManager.GetByID(instance.Planned.Occurrence.Id),instanceManager.GetById(instance.Modelled.Instance.Id));
           }
            
        }



        public IImportPreview GetPreview(string externalItemId, int galtenixItemId)
        {
            // ToList materializes the links once, so the preview and the BeforeImport closure work
            // on the same snapshot instead of querying twice.
            var linkedInstances = currentStateProvider.GetCurrentState((ModelledArticleExtId)externalItemId, (PlannedArticleExtId)galtenixItemId).ToList();
            var ret = previewProvider.GetPreview(linkedInstances);
            return new Preview(ret)
            {
                BeforeImport = ()=>
                {
                    createInstanceParametersService.CreateSharedParametersFor(linkedInstances);
                }
            };
            
        }

        public Result<Maybe<ImportResult>> Execute(IImportPreview preview)
        {

            // Runs the preview's preparation step first; for previews built by GetPreview, this
            // creates shared parameters for the linked instances before any command runs.
            preview.BeforeImport.Invoke();
            var res = commandExecutor.ExecuteCommands(preview.Commands);
            // A failed execution is passed on as this method's error.
            if (!res.HasValue)
            {
                return Result<Maybe<ImportResult>>.Error(res.Exception);
            }
            // If nothing ran and there were no request failures, the result is OK with Nothing
            // rather than an empty ImportResult. For example, zero results and zero failures gives
            // Nothing, while zero results and one failure still gives an ImportResult.
            if (!res.Value.Any() && !preview.CommandRequestFailures.Any())
            {
                return Result<Maybe<ImportResult>>.OK(Maybe<ImportResult>.Nothing);
            }
            return Result<Maybe<ImportResult>>.OK(new ImportResult(res.Value, preview.CommandRequestFailures));
        }


    }
}
