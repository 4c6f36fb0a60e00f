/*
 * Walks a matched import hierarchy and registers requests for every base component, system and
 * member component into one shared CommandGenerationContext. It then returns the commands and
 * failures gathered there.
 */
using System;
using System.Collections.Generic;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Import.InitialState;

namespace AddIns.Revit.Import.Instances.ContextSystem {

    public class PreviewProvider {
        private readonly RequestsProvider<ComponentToImport> requestsProvider;

        public PreviewProvider(RequestsProvider<ComponentToImport> requestsProvider) {
            this.requestsProvider = requestsProvider;
        }

        public Tuple<IEnumerable<ICommandRequest>, IEnumerable<ICommandRequestFailure>> GetPreview(
            IEnumerable<Tuple<Maybe<ComponentToImport>, List<Tuple<SystemToImport, List<ComponentToImport>>>>> matchedBaseComponents
        ) {
            // One context spans the whole hierarchy, so requests registered earlier are visible
            // while later ones are registered.
            var context = new CommandGenerationContext();
            // Order within each entry is the base component first, then each system followed by
            // its components.
            foreach (var baseComponent in matchedBaseComponents) {
                // Entries whose base did not match skip this step but still register their systems
                // and components.
                if (baseComponent.Item1.HasValue) {
                    requestsProvider.RegisterRequests(baseComponent.Item1.Value, context);
                }

                foreach (var system in baseComponent.Item2) {
                    requestsProvider.RegisterRequests(system.Item1, context);
                    foreach (var component in system.Item2) {
                        requestsProvider.RegisterRequests(component, context);
                    }
                }
            }
            return Tuple.Create(context.Commands, context.CommandRequestFailures);
        }
    }
}
