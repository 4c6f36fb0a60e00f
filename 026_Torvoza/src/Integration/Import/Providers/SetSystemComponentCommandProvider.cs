/*
 * Decides whether one imported system should get a SetSystemComponentAsInModel request, and builds
 * it. All four conditions must hold: a system component exists in the model or in the database;
 * the component is in the database or a matching occurrence-creation request is queued; the system
 * is in the database or its creation request is queued; and the database system has no component
 * set or has a different one. The request carries optional database ids and a localized
 * description.
 */
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Components;
using Integration.Import.InitialState;
using System;
using System.Linq;

namespace Integration.Import.Providers
{
    public class SetSystemComponentCommandProvider : IRequestProviderSingle<SystemToImport>
    {
        public Maybe<Either<ICommandRequest, ICommandRequestFailure>> AppliesTo(SystemToImport system,
            ICommandGenerationContext context)
        {
            if (!ShouldSetSystemComponent(system, context))
            {
                return Nothing;
            }

            return SetSystemComponentCommand(system);
        }

        public bool ShouldSetSystemComponent(SystemToImport system, ICommandGenerationContext context)
        {
            // Matches when a queued CreateOccurrenceForComponent has ComponentIds equal to the
            // base equipment's modelled instance ids in the same order, since SequenceEqual is
            // order-sensitive; without base equipment, Else yields false.
            Func<SystemToImport, ICommandGenerationContext, bool> wontCreateComponent = (sys, ctx) => sys.BaseEquipment.Take(baseEquipment => ctx.Contains<CreateOccurrenceForComponent>(createOccurrence => baseEquipment.Instances.GetModelledInstances().Select(x => x.Id.Value).SequenceEqual(createOccurrence.ComponentIds))).Else(() => false);
            Func<SystemToImport, bool> isOnSystemInDb = (sys) => sys.Content.HasPlanned();
            Func<SystemToImport, ICommandGenerationContext, bool> isInSetForNewSystem = (sys, ctx) => ctx.Contains<CreateSystemForModelledSystem>(c => sys.Content.Modelled.Id.Value == c.ModelledSystemId);

            return (system.SystemComponentInModelExists || system.SystemComponentInDbExists)
                   && (system.SystemComponentInDbExists || wontCreateComponent(system, context))
                   && (isOnSystemInDb(system) || isInSetForNewSystem(system, context))
                   && (!system.SystemComponentOnSystemInDbIsSet || system.SystemComponentOnSystemInDbIsSetDifferently);
        }

        private static Either<ICommandRequest, ICommandRequestFailure> SetSystemComponentCommand(SystemToImport system)
        {
            var setSystemComponentCommand = new SetSystemComponentAsInModel();
            setSystemComponentCommand.ModelledSystemId = system.Content.Modelled.Id.Value;
            // With no modelled instance, DefaultIfEmpty supplies an empty string; with two or more
            // ids, Single throws.
            setSystemComponentCommand.ModelledSystemComponentId = system.BaseEquipment.Value.Instances.GetModelledInstances().Select(x => x.Id.Value).DefaultIfEmpty(string.Empty).Single();
            // Planned ids are strings and are converted to int; when the system has nothing
            // planned, SystemId stays Nothing.
            setSystemComponentCommand.SystemId = system.Content.HasPlanned() ? Maybe.AThing<int>(System.Convert.ToInt32(system.Content.Planned.Id.Value)) : Maybe<int>.Nothing;
            setSystemComponentCommand.SystemComponentOccurrenceId = system.BaseEquipment.Value.OccurrenceInDbExists ? Maybe.AThing<int>(System.Convert.ToInt32(system.BaseEquipment.Value.OccurrenceInDbId.Value.Value)) : Maybe<int>.Nothing;
            // The template takes two arguments: the existing or new occurrence, then the existing
            // or new system.
            setSystemComponentCommand.Description = string.Format(Languages.Language.GetLang("LANG_DEFINE_AS_SYSTEM_COMPONENT_IN_GALTENIX")
                , system.SystemComponentInDbExists ? string.Format(Languages.Language.GetLang("LANG_THE_EXISTING_OCCURRENCE"), system.SystemComponentInDbDescription) : Languages.Language.GetLang("LANG_THE_NEW_OCCURRENCE")
                , system.SystemInDbExists ? string.Format(Languages.Language.GetLang("LANG_THE_EXISTING_SYSTEM"), system.SystemInDbDescription) : Languages.Language.GetLang("LANG_THE_NEW_SYSTEM"));

            return setSystemComponentCommand;
        }

        public Maybe<Either<ICommandRequest, ICommandRequestFailure>> Nothing
        {
            get { return Maybe<Either<ICommandRequest, ICommandRequestFailure>>.Nothing; }
        }
    }
}
