/*
 * Turns the matched current state into a command preview. Each state entry is mapped to
 * components, and every component registers its requests into one shared CommandGenerationContext.
 * That context is then returned as the preview.
 */
using System.Collections.Generic;
using Infrastructure.Integration.Commands;
using Integration.Components;
using Integration.Import.InitialState;

namespace AddIns.Revit.Import.Instances.ContextItem
{
    public class ImportPreviewProvider
    {
        private readonly RequestsProvider<ComponentToImport> requestsProvider;
        private readonly MapToComponentToImport mapToComponents;
        public ImportPreviewProvider(RequestsProvider<ComponentToImport> requestsProvider,
            MapToComponentToImport mapToComponents)
        {
            this.requestsProvider = requestsProvider;
            this.mapToComponents = mapToComponents;
        }

        public ICommandExecutionPreview GetPreview(IEnumerable<LinkedInstanceOccurrence> currentState)
        {
            // Mapping happens once per call, and the components are then enumerated in a single
            // pass.
            var itemToSolutionComponent = mapToComponents(currentState);
            var res =  new CommandGenerationContext();
            // An empty state yields an empty context, not null.
            foreach (var c in itemToSolutionComponent)
            {
                requestsProvider.RegisterRequests(c, res);
            }
            return res;
        }
    }
}
