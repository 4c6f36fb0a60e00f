/*
 * Requests removal of a database occurrence that no longer has any modelled instances, or reports
 * why it cannot be removed. ShouldDeleteOccurrence gates the work through a chain of checks
 * against the component, the generation context and the current model filter. Only when all of
 * them pass does ErrorOrDeleteOccurrenceCommand load the occurrence, turning template,
 * sub-occurrence and read-only cases into failures instead of a delete. The occurrence manager,
 * the model name filter and the user are injected and kept for these lookups.
 */
using System;
using System.Linq;

using Domain;

using Infrastructure.Integration.Commands;
using Infrastructure.ORM;
using Infrastructure.Syntax;

using Integration.Components.Concepts;
using Integration.Components.Loading;
using Integration.Import.InitialState;

using Languages;

namespace Integration.Import.Providers
{
   public class DeleteOccurrenceCommandProvider : IRequestProviderSingle<ComponentToImport>
   {
      readonly IModelNameFilter modelFilterProvider;
      readonly IOccurrencesManager occurrenceManager;
      readonly IUser user;

      public DeleteOccurrenceCommandProvider(IOccurrencesManager occurrenceManager, IModelNameFilter modelFilterProvider, IUser user)
      {
         this.occurrenceManager = occurrenceManager;
         this.modelFilterProvider = modelFilterProvider;
         this.user = user;
      }

      public Maybe<Either<ICommandRequest, ICommandRequestFailure>> AppliesTo(ComponentToImport component, ICommandGenerationContext context)
      {
         if (!ShouldDeleteOccurrence(component, context))
         {
            return Nothing;
         }

         return ErrorOrDeleteOccurrenceCommand(component);
      }

      static bool WillBeSwapped(ComponentToImport component, ICommandGenerationContext context)
      {
         // Excludes occurrences that the context already marks for an article swap.
         var willBeSwapped = context.OccurrenceWillSwapArticle(component.OccurrenceInDbId.Value);
         return willBeSwapped;
      }

      static bool WillCreateModeledInstances(ICommandGenerationContext context)
      {
         return false;
      }

      static bool WillDeletePlannedOccurrence(ComponentToImport component, ICommandGenerationContext context)
      {
         // Matches on PlannedId, so a delete already in the context for this occurrence suppresses
         // a second one.
         var willDeletePlannedOccurrence = context.Contains<DeleteOccurrenceRequest>(x => x.PlannedId == component.OccurrenceInDbId.Value);
         return willDeletePlannedOccurrence;
      }

      Either<ICommandRequest, ICommandRequestFailure> ErrorOrDeleteOccurrenceCommand(ComponentToImport component)
      {
         var occurrence = occurrenceManager.GetByID(component.OccurrenceInDbId.Value);

         // Template and sub-occurrence checks run before the read-only check; each case returns a
         // failure carrying the occurrence description in place of a delete.
         if (occurrence.IsTemplateOccurrence || occurrence.IsSubOccurrence)
         {
            return new CommandRequestFailure
                   {
                      ErrorDescription = Language.GetLang("LANG_CANNOT_DELETE_OCCURRENCE_THAT_IS_DEFINED_ON_A_TEMPLATE"),
                      DomainObjectDescription = component.OccurrenceInDbDescription,
                   };
         }

         // Read-only status is evaluated for the injected user, so the outcome can differ from one
         // user to another.
         if (occurrence.IsReadOnly(user))
         {
            return new CommandRequestFailure
                   {
                      ErrorDescription = Language.GetLang("LANG_CANNOT_DELETE_OCCURRENCE_OF_A_SUB_ITEM"),
                      DomainObjectDescription = component.OccurrenceInDbDescription
                   };
         }

         return new DeleteOccurrenceRequest
                {
                   PlannedId = component.OccurrenceInDbId.Value,
                   PlannedOccurrenceDescription = component.OccurrenceInDbDescription,
                   Description = string.Format(Language.GetLang("LANG_DELETE_AN_OCCURRENCE_FROM_DATABASE"), component.OccurrenceInDbDescription)
                };
      }

      static Maybe<Either<ICommandRequest, ICommandRequestFailure>> Nothing => Maybe<Either<ICommandRequest, ICommandRequestFailure>>.Nothing;

      bool ShouldDeleteOccurrence(ComponentToImport component, ICommandGenerationContext context)
      {
         // The HasValue test comes first so that the && short-circuit stops before any later check
         // reads OccurrenceInDbId.Value. A component that still has modelled instances is never
         // deleted.
         var shouldDeleteOccurrence = component.OccurrenceInDbId.HasValue &&
                                      !component.InstanceInModelIds.Any() &&
                                      !WillCreateModeledInstances(context) &&
                                      !WillDeletePlannedOccurrence(component, context) &&
                                      !DoesNotBelongToCurrentModel(component) &&
                                      !WillBeSwapped(component, context);

         return shouldDeleteOccurrence;
      }

      bool DoesNotBelongToCurrentModel(ComponentToImport component)
      {
         var occurrence = occurrenceManager.GetByID(component.OccurrenceInDbId.Value);
         // Take yields true only when the occurrence's stored model-name attribute differs from
         // the filter's ModelName. Else supplies false when there is no filter definition, so
         // without a filter the occurrence counts as belonging to the current model.
         var filterDefinition = modelFilterProvider.CreateModelNameFilter(true);
         return filterDefinition
             .Take(x => !Equals(((string) occurrence.GetValue(x.DbAttributeDefinition)), x.ModelName))
             .Else(() => false);
      }
   }
}
