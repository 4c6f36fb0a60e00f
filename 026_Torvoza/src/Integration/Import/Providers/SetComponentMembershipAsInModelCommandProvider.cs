/*
 * Produces a SetComponentMembershipAsInModel request for a component that belongs to a system in
 * the model but not yet in the database record. Both the system and the occurrence must exist in
 * the database or be planned for creation. AppliesTo gates on ShouldSetComponentMembership.
 * SetComponentMembershipCommand fills ids and a description, appends the model instance ids, and,
 * for an existing occurrence, asks FindPreviousSystemMembershipService which systems the component
 * has left.
 */
using Integration.Components;
using Integration.Import.InitialState;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Components.Concepts;
using System.Linq;
using Languages;

namespace Integration.Import.Providers
{
    public class SetComponentMembershipAsInModelCommandProvider : IRequestProviderSingle<ComponentToImport>
    {
        private readonly FindPreviousSystemMembershipService service;

        public SetComponentMembershipAsInModelCommandProvider(FindPreviousSystemMembershipService service)
        {
            this.service = service;
        }

        public Maybe<Either<ICommandRequest, ICommandRequestFailure>> AppliesTo(ComponentToImport component, ICommandGenerationContext context)
        {
            if (!ShouldSetComponentMembership(component, context))
            {
                return Nothing;
            }

            return SetComponentMembershipCommand(component);
        }

        static bool ShouldSetComponentMembership(ComponentToImport component, ICommandGenerationContext context)
        {
            // All three groups must hold. For example, if the membership is in the model and
            // missing from the database, and the system exists but the occurrence is neither in
            // the database nor planned, the result is false.
            var shouldSetComponentMembership =
                component.MembershipExistsInModel
                && !component.SystemMembershipExistsInGaltenix

                && (component.SystemExistsInDb
                    || context.SystemWillBeCreatedInDb(component.SystemIdInModel))

                && (component.OccurrenceInDbExists
                    || context.OccurrenceWillBeCreatedInDb(component.InstanceInModelIds));

            return shouldSetComponentMembership;
        }


        
        Either<ICommandRequest, ICommandRequestFailure> SetComponentMembershipCommand(ComponentToImport component)
        {
            // Database ids are set only for entities already there; for ones still to be created
            // they stay Nothing. The description takes two arguments: the occurrence phrase, then
            // the system phrase.
            var command = new SetComponentMembershipAsInModel
            {
                ModelledSystemId = component.SystemIdInModel,

                OccurrenceId = component.OccurrenceInDbExists
                    ? component.OccurrenceInDbId
                    : Maybe<PlannedOccurrenceId>.Nothing,

                SystemId = component.SystemExistsInDb
                    ? component.SystemIdInDb
                    : Maybe<PlannedSystemId>.Nothing,

                Description = string.Format(Language.GetLang("LANG_SET_AS_COMPONENT_OF_IN_GALTENIX"),
                     (!component.OccurrenceInDbExists
                        ? Language.GetLang("LANG_THE_NEW_OCCURRENCE")
                        : string.Format(Language.GetLang("LANG_THE_EXISTING_OCCURRENCE"), component.OccurrenceInDbDescription)),

                     (!component.SystemExistsInDb
                        ? Language.GetLang("LANG_THE_NEW_SYSTEM")
                        : string.Format(Language.GetLang("LANG_THE_EXISTING_SYSTEM"), component.SystemInDbDesccription))
                )
            };
            // The wrapped result is taken before the lists are filled, and the additions below go
            // on the same command object.
            Either<ICommandRequest, ICommandRequestFailure> result = command;

            command.ModelledComponentIds.AddRange(component.InstanceInModelIds.ToList());

            // Earlier memberships are looked up only for an occurrence already in the database.
            // For a new occurrence, SystemsNoLongerAMemberOf gets nothing added.
            if (component.OccurrenceInDbExists)
            {
                command.SystemsNoLongerAMemberOf.AddRange(service.GetIdsOfSystemsNoLongerAMemberOf(component));
            }

            return result;
        }

        /// <summary>
        /// The empty result returned when the gate fails.
        /// </summary>
        Maybe<Either<ICommandRequest, ICommandRequestFailure>> Nothing
        {
            get
            {
                return Maybe<Either<ICommandRequest, ICommandRequestFailure>>
                    .Nothing;
            }
        }
    }
}
