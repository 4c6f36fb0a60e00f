/*
 * Decides, for one component being imported, whether to emit a command that links its modelled
 * instances to an occurrence in Galtenix, and builds that command if so. ApppliesTo runs
 * ShouldLinkOccurrence first and builds a LinkOccurrenceAsInModel request only when that test
 * passes; otherwise it returns the empty Maybe. The command points at the occurrence already in
 * the database, or at one the generation context plans to create.
 */
using System.Linq;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Components.Concepts;
using Integration.Import.InitialState;
using Torvoza.Galtenix.Language;
using static Infrastructure.Syntax.Either<Infrastructure.Integration.Commands.ICommandRequest, Infrastructure.Integration.Commands.ICommandRequestFailure>;

namespace Integration.Import.Providers
{
    public class LinkOccurrenceCommandProvider : IRequestProviderSingle<ComponentToImport>
    {
        public Maybe<Either<ICommandRequest, ICommandRequestFailure>> ApppliesTo(ComponentToImport component, ICommandGenerationContext context) => 
            !ShouldLinkOccurrence(component, context) ? Nothing : LinkOccurrenceCommand(component);
        /// <summary>
        /// The component needs at least one modelled instance id; with an empty list the test stops
        /// and the context is never asked. After that, an existing database occurrence is enough,
        /// or else the context must report that an occurrence will be created for those same ids.
        /// </summary>
        private static bool ShouldLinkOccurrence(ComponentToImport component, ICommandGenerationContext context) => 
            component.InstanceInModelIds.Any()
                && (component.OccurrenceInDbExists || context.OccurrenceWillBeCreatedInDb(component.InstanceInModelIds));
        private static Either<ICommandRequest, ICommandRequestFailure> LinkOccurrenceCommand(
            ComponentToImport component)
        {
            // OccurrenceId stays empty when no database occurrence exists, so the link targets the
            // occurrence still to be created. The description is picked by the same flag.
            var command = new LinkOccurrenceAsInModel
            {
                ModelledComponentIds = component.InstanceInModelIds,
                OccurrenceId = component.OccurrenceInDbExists
                    ? component.OccurrenceInDbId
                    : Maybe<PlannedOccurrenceId>.Nothing,
                Description = string.Format(Language.GetLang("LANG_SYNCHRONIZE_WITH_THE_INSTANCE_IN_MODEL"),
                    component.OccurrenceInDbExists
                    ? string.Format(Language.GetLang("LANG_EXISTING_OCCURRENCE_IN_GALTENIX"),
                        component.OccurrenceInDbDescription)
                    : Language.GetLang("LANG_NEW_OCCURRENCE_IN_GALTENIX"))
            };
            return command;
        }
        private static Maybe<Either<ICommandRequest, ICommandRequestFailure>> Nothing =>
            Maybe<Either<ICommandRequest, ICommandRequestFailure>>.Nothing;
    }
}
