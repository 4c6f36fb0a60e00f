/*
 * Decides whether an imported system should be linked to its Galtenix counterpart and, if so,
 * builds a LinkSystemAsInModel request with a localized description. The link is made when the
 * system is already in the database, or when the generation context says it will be created for
 * this model system id; otherwise ApppliesTo yields the empty Maybe.
 */
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Import.InitialState;
using Torvoza.Galtenix.Language;
using static Infrastructure.Syntax.Either<Infrastructure.Integration.Commands.ICommandRequest, Infrastructure.Integration.Commands.ICommandRequestFailure>;

namespace Integration.Import.Providers
{
    public class LinkSystemCommandProvider : IRequestProviderSingle<SystemToImport>
    {
        public Maybe<Either<ICommandRequest, ICommandRequestFailure>> ApppliesTo(SystemToImport system, ICommandGenerationContext context) =>
            !ShouldLinkSystem(system, context) ? Nothing : LinkSystemCommand(system);
        private static bool ShouldLinkSystem(SystemToImport system, ICommandGenerationContext context) => 
            system.SystemInDbExists
                || context.SystemWillBeCreatedInDb(system.SystemInModelId);
        private static Either<ICommandRequest, ICommandRequestFailure> LinkSystemCommand(SystemToImport system)
        {
            // SystemInDbId is copied as it stands, whatever SystemInDbExists says. Only the
            // description text switches between the existing system, named by its description, and
            // a new one.
            var command = new LinkSystemAsInModel
            {
                SystemInModelId = system.SystemInModelId,
                SystemInDbId = system.SystemInDbId,
                Description = string.Format(Language.GetLang("LANG_SYNCHRONIZE_WITH_THE_SYSTEM_IN_MODEL"),
                    system.SystemInDbExists
                    ? string.Format(Language.GetLang("LANG_EXISTING_SYSTEM_IN_GALTENIX"),
                        system.SystemInDbDescription)
                    : Language.GetLang("LANG_NEW_SYSTEM_IN_GALTENIX"))
            };
            return command;
        }
        public Maybe<Either<ICommandRequest, ICommandRequestFailure>> Nothing =>
            Maybe<Either<ICommandRequest, ICommandRequestFailure>>.Nothing;
    }
}
