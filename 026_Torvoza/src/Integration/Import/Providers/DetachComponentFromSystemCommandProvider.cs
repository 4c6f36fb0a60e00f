/*
 * Requests detaching a component's database occurrence from a system when that occurrence is
 * currently recorded as a member of the system's linked database system. AppliesTo returns Nothing
 * in three cases: the system has no base equipment, it has no linked database system id, or the
 * occurrence's memberships do not include that id. In every other case, Request builds the detach
 * command.
 */
using System.Linq;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Components.Concepts;
using Integration.Import.InitialState;
using Languages;

namespace Integration.Import.Providers
{
   public class DetachComponentFromSystemCommandProvider : IRequestProviderSingle<SystemToImport>
   {
      public Maybe<Either<ICommandRequest, ICommandRequestFailure>> AppliesTo(SystemToImport system, ICommandGenerationContext context)
      {
         if (!system.BaseEquipment.HasValue)
         {
            return Maybe<Either<ICommandRequest, ICommandRequestFailure>>.Nothing;
         }

         var inOccurrenceMemberOfSystems = system.BaseEquipment.Value.InDbOccurrenceMemberOfSystems;
         if (!system.SystemInDbId.HasValue)
         {
            return Maybe<Either<ICommandRequest, ICommandRequestFailure>>.Nothing;
         }

         var linkedSystemId = system.SystemInDbId.Value;
         // Membership is matched by id. An occurrence in systems 4 and 9 whose linked system is 9
         // yields a request; if the linked system is 6, it yields Nothing.
         var foundIdSystem = inOccurrenceMemberOfSystems.FirstOrDefault(inSystem => inSystem.Id == linkedSystemId);
         {
            if (foundIdSystem == null)
            {
               return Maybe<Either<ICommandRequest, ICommandRequestFailure>>.Nothing;
            }
         }

         return Request(system.SystemInDbIdMaybe.Value, system.BaseEquipment.Value.OccurrenceInDbId.Value);
      }

      public Either<ICommandRequest, ICommandRequestFailure> Request(PlannedSystemId systemId, PlannedOccurrenceId occurrenceId)
      {
         return new DetachComponentFromSystemRequest
                {
                   SystemId = systemId,
                   OccurrenceId = occurrenceId,
                   Description = string.Format(Language.GetLang("LANG_DETACH_OCCURRENCE_FROM_SYSTEM"), occurrenceId, systemId)
                };
      }
   }
}
