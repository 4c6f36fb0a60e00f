/*
 * Requests a database system for a modelled system that has no planned counterpart yet.
 * ShouldCreateSystem rejects systems whose content already has a planned side. It also rejects
 * systems for which the generation context already holds a CreateSystemForModelledSystem with the
 * same modelled id, so each modelled system yields at most one such request per context.
 */
using System;
using System.Linq;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Import.InitialState;
using Languages;

namespace Integration.Import.Providers
{
   public class CreateSystemCommandProvider : IRequestProviderSingle<SystemToImport>
   {
      public Maybe<Either<ICommandRequest, ICommandRequestFailure>> AppliesTo(SystemToImport system, ICommandGenerationContext context)
      {
         if (!ShouldCreateSystem(system, context))
         {
            return Nothing;
         }

         return CreateSystemCommand(system);
      }

      static bool ShouldCreateSystem(SystemToImport system, ICommandGenerationContext context)
      {
         Func<SystemToImport, bool> isNotModelledSystemSelector = s => s.Content.HasPlanned();
         // Matching uses only the modelled id value, so two SystemToImport objects with the same
         // modelled id count as one.
         Func<SystemToImport, ICommandGenerationContext, bool> systemWillBeCreated = (s, ctx) => ctx.Contains<CreateSystemForModelledSystem>(cmd => Equals(cmd.ModelledSystemId, s.Content.Modelled.Id.Value));

         return !isNotModelledSystemSelector(system) && !systemWillBeCreated(system, context);
      }

      static Either<ICommandRequest, ICommandRequestFailure> CreateSystemCommand(SystemToImport system)
      {
         return new CreateSystemForModelledSystem
                {
                   ModelledSystemId = system.Content.Modelled.Id.Value,
                   Description = Language.GetLang("LANG_CREATE_NEW_SYSTEM_IN_GALTENIX")
                };
      }

      static Maybe<Either<ICommandRequest, ICommandRequestFailure>> Nothing => Maybe<Either<ICommandRequest, ICommandRequestFailure>>.Nothing;
   }
}
