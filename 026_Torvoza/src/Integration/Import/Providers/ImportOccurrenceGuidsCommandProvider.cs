/*
 * Requests storing the model's instance GUIDs on a database occurrence, either one that already
 * exists or one that another request in the context will create. ShouldImportOccurrenceGuids
 * requires both a reason to store and a target occurrence. The reason is modelled instances or a
 * planned article swap. ImportOccurrenceGuidsCommand then chooses the target and the wording.
 */
using System.Linq;

using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;

using Integration.Components.Concepts;
using Integration.Import.InitialState;

using Languages;

namespace Integration.Import.Providers
{
   public class ImportOccurrenceGuidsCommandProvider : IRequestProviderSingle<ComponentToImport>
   {
      public Maybe<Either<ICommandRequest, ICommandRequestFailure>> AppliesTo(ComponentToImport component, ICommandGenerationContext context)
      {
         if (!ShouldImportOccurrenceGuids(component, context))
         {
            return Nothing;
         }

         return ImportOccurrenceGuidsCommand(component);
      }

      static bool ShouldImportOccurrenceGuids(ComponentToImport component, ICommandGenerationContext context)
      {
         var hasInstances = component.InstanceInModelIds.Any();
         var occurrenceWillSwapArticle = context.OccurrenceWillSwapArticle(component.OccurrenceInDbId.Value);
         // No instances and no swap gives false, and so do instances whose occurrence is missing
         // when no request will create it.
         return (hasInstances || occurrenceWillSwapArticle) && (component.OccurrenceInDbExists || context.OccurrenceWillBeCreatedInDb(component.InstanceInModelIds));
      }

      Either<ICommandRequest, ICommandRequestFailure> ImportOccurrenceGuidsCommand(ComponentToImport component)
      {
         return new ImportOccurrenceGuidsAsInModel
                {
                   InstanceIds = component.InstanceInModelIds.ToList(),
                   OccurrenceId = component.OccurrenceInDbExists ? component.OccurrenceInDbId : Maybe<PlannedOccurrenceId>.Nothing,
                   Description = string.Format(Language.GetLang("LANG_STORE_IFC_GUIDS"), !component.OccurrenceInDbExists ? 
                                              Language.GetLang("LANG_ON_THE_NEW_OCCURRENCE") : 
                                              string.Format(Language.GetLang("LANG_ON_THE_EXISTING_OCCURRENCE"), component.OccurrenceInDbDescription))
                };
      }

      public Maybe<Either<ICommandRequest, ICommandRequestFailure>> Nothing => Maybe<Either<ICommandRequest, ICommandRequestFailure>>.Nothing;
   }
}
