/*
 * Decides whether one imported system should get a SetSystemClassificationRequest. A request is
 * built only when the system has a classification and it either already has a planned counterpart
 * in the database or the generation context already holds a CreateSystemForModelledSystem request
 * for its modelled id. In every other case the provider returns Nothing, meaning it contributes no
 * request for that system.
 */
using System.Linq;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Import.InitialState;

namespace Integration.Import.Providers
{
    public class SetSystemClassificationCommandProvider : IRequestProviderSingle<SystemToImport>
    {
        public Maybe<Either<ICommandRequest, ICommandRequestFailure>> AppliesTo(SystemToImport system,
            ICommandGenerationContext context)
        {
            if (!ShouldSetClassification(system, context))
            {
                return Nothing;
            }

            return SetClassificationCommand(system);
        }

        private Either<ICommandRequest, ICommandRequestFailure> SetClassificationCommand(SystemToImport system)
        {
            var setSystemClassification = new SetSystemClassificationRequest();
            setSystemClassification.ModelledSystemId = system.SystemInModelId;
            setSystemClassification.PlannedSystemId = system.SystemInDbId;
            // Reading Value here relies on ShouldSetClassification having already checked
            // HasValue.
            setSystemClassification.Classification = system.Classification.Value;

            return setSystemClassification;
        }

        private bool ShouldSetClassification(SystemToImport system, ICommandGenerationContext context)
        {
            System.Func<SystemToImport, bool> isInDbAndWillBeCreated = (sys) => sys.Content.HasPlanned();
            // This matches only if the creation request for the same modelled system is already in
            // the context when this provider runs.
            System.Func<SystemToImport, ICommandGenerationContext, bool> isNewAndWillBeCreated = (sys, ctx) => ctx.Contains<CreateSystemForModelledSystem>(c => sys.Content.Modelled.Id.Value == c.ModelledSystemId);

            return system.Classification.HasValue
                && (isInDbAndWillBeCreated(system)
                    || isNewAndWillBeCreated(system, context));
        }

        private static Maybe<Either<ICommandRequest, ICommandRequestFailure>> Nothing
        {
            get { return Maybe<Either<ICommandRequest, ICommandRequestFailure>>.Nothing; }
        }
    }
}
