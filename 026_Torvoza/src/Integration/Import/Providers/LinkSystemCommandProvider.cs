/*
 * Gives an imported system a LinkSystemAsInModel request whenever it exists in the database or the
 * context reports it will be created there. The request carries the model and database ids plus a
 * localized description.
 */
using Integration.Import.InitialState;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Languages;

namespace Integration.Import.Providers
{
    public class LinkSystemCommandProvider : IRequestProviderSingle<SystemToImport>
    {
        public Maybe<Either<ICommandRequest, ICommandRequestFailure>> AppliesTo(SystemToImport system, ICommandGenerationContext context)
        {
            if (!ShouldLinkSystem(system, context))
            {
                return Nothing;
            }

            return LinkSystemCommand(system);
        }

        private static bool ShouldLinkSystem(SystemToImport system, ICommandGenerationContext context)
        {
            var systemInDbExists = system.SystemInDbExists;

            // A system known to neither the database nor the creation plan gets no request.
            return systemInDbExists || context.SystemWillBeCreatedInDb(system.SystemInModelId);
        }

        private static Either<ICommandRequest, ICommandRequestFailure> LinkSystemCommand(SystemToImport system)
        {
            // The description picks the new-system phrase or the existing-system phrase, depending
            // on SystemInDbExists. The existing phrase includes the database description.
            var result = new LinkSystemAsInModel
            {
                SystemInModelId = system.SystemInModelId,
                SystemInDbId = system.SystemInDbId,
                Description = string.Format(Language.GetLang("LANG_SYNCHRONIZE_WITH_THE_SYSTEM_IN_MODEL"),
                    (!system.SystemInDbExists
                        ? Language.GetLang("LANG_NEW_SYSTEM_IN_GALTENIX")
                        : string.Format(Language.GetLang("LANG_EXISTING_SYSTEM_IN_GALTENIX"), system.SystemInDbDescription)
                    )
                )
            };
            return result;
        }

        /// <summary>
        /// The empty result returned when ShouldLinkSystem fails.
        /// </summary>
        public Maybe<Either<ICommandRequest, ICommandRequestFailure>> Nothing
        {
            get
            {
                return Maybe<Either<ICommandRequest, ICommandRequestFailure>>
                    .Nothing;
            }
        }
    }
}
