/*
 * Produces at most one request to create a database system for a modelled system being imported. A
 * request is made only when the system content has no planned counterpart and the generation
 * context holds no CreateSystemForModelledSystem for the same modelled id. Otherwise the provider
 * returns Nothing and leaves the system alone.
 */
using System;
using System.Linq;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Import.InitialState;
using static Torvoza.Galtenix.Language.Language;

namespace Integration.Import.Providers
{
    public class CreateSystemCommandProvider : IRequestProviderSingle<SystemToImport>
    {
        public Maybe<Either<ICommandRequest, ICommandRequestFailure>> ApppliesTo(SystemToImport system, ICommandGenerationContext context)
        {
            if (!ShouldCreateSystem(system, context))
                return Nothing;

            return CreateSystemCommand(system);
        }

        private static bool ShouldCreateSystem(SystemToImport system, ICommandGenerationContext context)
        {
            Func<SystemToImport, bool> doesNotReferenceExistingSystem = (s => !s.Content.HasPlanned());
            // Matching on the modelled system id keeps one modelled system from producing two
            // create requests in the same pass.
            Func<SystemToImport, ICommandGenerationContext, bool> systemWillBeCreated = (s, ctx) =>
                ctx.Contains<CreateSystemForModelledSystem>(
                    cmd => Equals(cmd.ModelledSystemId, s.Content.Modelled.Id.Value));

            return doesNotReferenceExistingSystem(system) && !systemWillBeCreated(system, context);
        }

        private static Either<ICommandRequest, ICommandRequestFailure> CreateSystemCommand(SystemToImport system)
        {
            return new CreateSystemForModelledSystem
            {
                ModelledSystemId = system.Content.Modelled.Id.Value,
                Description = GetLang("LANG_CREATE_NEW_SYSTEM_IN_GALTENIX")
            };
        }

        /// <summary>
        /// Shorthand for the empty result that means this provider does not apply.
        /// </summary>
        static Maybe<Either<ICommandRequest, ICommandRequestFailure>> Nothing
            => Maybe<Either<ICommandRequest, ICommandRequestFailure>>.Nothing;
    }
}
