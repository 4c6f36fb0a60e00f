/*
 * Decides whether an imported component should be recorded in Galtenix as a member of its modelled
 * system, and builds the SetComponentMembershipAsInModel request when it should. The test passes
 * only when the model has the membership and Galtenix does not yet have it. Both the system and
 * the occurrence must also either exist in the database or be due for creation by the generation
 * context. The request names the existing database ids where they exist and leaves them empty
 * otherwise, so it can refer to a system or occurrence that is still to be created.
 */
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Components.Concepts;
using Integration.Import.InitialState;
using System.Linq;
using Torvoza.Galtenix.Language;
using static Infrastructure.Syntax.Either<Infrastructure.Integration.Commands.ICommandRequest, Infrastructure.Integration.Commands.ICommandRequestFailure>;

namespace Integration.Import.Providers
{
    public class SetComponentMembershipAsInModelCommandProvider : IRequestProviderSingle<ComponentToImport>
    {
        public Maybe<Either<ICommandRequest, ICommandRequestFailure>> ApppliesTo(ComponentToImport component, ICommandGenerationContext context) => 
            !ShouldSetComponentMembership(component, context) ? Nothing : SetComponentMembershipCommand(component);
        private static bool ShouldSetComponentMembership(
            ComponentToImport component,
            ICommandGenerationContext context)
        {
            // The checks run cheapest first and stop at the first one that fails, so the context
            // is queried only after both membership flags allow it.
            var componentMembershipExistsInRevit = component.MembershipExistsInModel;
            if (!componentMembershipExistsInRevit)
            {
                return false;
            }

            var componentMembershipExistsInGaltenix = component.SystemMembershipExistsInGaltenix;
            if (componentMembershipExistsInGaltenix)
            {
                return false;
            }

            var systemExistsInGaltenix = component.SystemExistsInDb 
                || context.SystemWillBeCreatedInDb(component.SystemIdInModel);
            if (!systemExistsInGaltenix)
            {
                return false;
            }

            // Example: the membership is in the model but not in Galtenix and the system exists in
            // the database, yet the occurrence is neither stored nor planned; the test ends here
            // with false.
            var occurrenceExistsInGaltenix = component.OccurrenceInDbExists
                || context.OccurrenceWillBeCreatedInDb(component.InstanceInModelIds);
            return occurrenceExistsInGaltenix;
        }
        private static Either<ICommandRequest, ICommandRequestFailure> SetComponentMembershipCommand(
            ComponentToImport component)
        {
            // ToList gives the command its own list of ids. The description fills two
            // placeholders, the occurrence phrase first and the system phrase second. Each phrase
            // either names the existing entry by its description or says that the entry is new.
            var command = new SetComponentMembershipAsInModel
            {
                ModelledComponentIds = component.InstanceInModelIds.ToList(),
                ModelledSystemId = component.SystemIdInModel,
                OccurrenceId = !component.OccurrenceInDbExists
                    ? Maybe<PlannedOccurrenceId>.Nothing
                    : component.OccurrenceInDbId,
                SystemId = !component.SystemExistsInDb
                    ? Maybe<PlannedSystemId>.Nothing
                    : component.SystemIdInDb,
                Description = string.Format(Language.GetLang("LANG_SET_AS_COMPONENT_OF_IN_GALTENIX"),
                    component.OccurrenceInDbExists
                    ? string.Format(Language.GetLang("LANG_THE_EXISTING_OCCURRENCE"), component.OccurrenceInDbDescription)
                    : Language.GetLang("LANG_THE_NEW_OCCURRENCE"),
                    component.SystemExistsInDb
                    ? string.Format(Language.GetLang("LANG_THE_EXISTING_SYSTEM"), component.SystemInDbDesccription)
                    : Language.GetLang("LANG_THE_NEW_SYSTEM"))
            };
            return command;
        }
        public Maybe<Either<ICommandRequest, ICommandRequestFailure>> Nothing =>
            Maybe<Either<ICommandRequest, ICommandRequestFailure>>.Nothing;
    }
}
