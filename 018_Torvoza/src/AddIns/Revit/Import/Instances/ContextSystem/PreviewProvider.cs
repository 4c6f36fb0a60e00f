/*
 * Turns a matched import hierarchy into command requests for a preview. It walks each entry
 * depth-first: the base equipment if present, then each system followed by its member components.
 * Every item is registered into one CommandGenerationContext, and the commands and failures
 * collected there are returned as a pair.
 */
namespace AddIns.Revit.Import.Instances.ContextSystem
{
    using System;
    using System.Collections.Generic;
    using Infrastructure.Syntax;
    using Infrastructure.Integration.Commands;
    using Integration.Import.InitialState;

    public class PreviewProvider
    {
        private readonly RequestsProvider<ComponentToImport> requestsProvider;

        public PreviewProvider(RequestsProvider<ComponentToImport> requestsProvider)
        {
            this.requestsProvider = requestsProvider;
        }

        public Tuple<IEnumerable<ICommandRequest>, IEnumerable<ICommandRequestFailure>> GetPreview(
                                                   IEnumerable<Tuple<Maybe<ComponentToImport>, List<Tuple<SystemToImport, List<ComponentToImport>>>>> matchedBaseComponents)
        {
            // One context is shared by every registration in this call, so the requests and
            // failures from all items build up in it.
            var registeringContext = new CommandGenerationContext();

            foreach (var eqmnt in matchedBaseComponents)
            {
                // An entry with no matched equipment still has its systems and components
                // registered.
                if (eqmnt.Item1.HasValue)
                {
                    this.requestsProvider.RegisterRequests(eqmnt.Item1.Value, registeringContext);
                }

                foreach (var system in eqmnt.Item2)
                {
                    this.requestsProvider.RegisterRequests(system.Item1, registeringContext);

                    foreach (var component in system.Item2)
                    {
                        this.requestsProvider.RegisterRequests(component, registeringContext);
                    }
                }
            }

            // Commands and failures are taken from the context only after all items have been
            // registered.
            return Tuple.Create<IEnumerable<ICommandRequest>, IEnumerable<ICommandRequestFailure>>(
                                                                        registeringContext.Commands,
                                                                        registeringContext.CommandRequestFailures);
        }
    }
}
