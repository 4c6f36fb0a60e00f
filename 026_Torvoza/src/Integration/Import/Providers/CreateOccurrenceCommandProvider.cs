/*
 * Decides, for a group of modelled instances, whether to request a new database occurrence, and
 * builds either that request or a failure. AppliesTo first drops groups whose occurrence already
 * exists in the database or is already planned by a request in the generation context. It then
 * branches on whether the modelled article is linked to a database article. A Nothing result means
 * no request at all, and the Either separates a command from a failure.
 */
using System.Linq;

using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;

using Integration.Components.Grouping;
using Integration.Import.InitialState;

using Languages;

namespace Integration.Import.Providers
{
   public class CreateOccurrenceCommandProvider : IRequestProviderSingle<IAmCreateOccurrenceTarget>
   {
      public Maybe<Either<ICommandRequest, ICommandRequestFailure>> AppliesTo(IAmCreateOccurrenceTarget component, ICommandGenerationContext context)
      {
         if (!ShouldCreateOccurrence(component, context))
         {
            return Nothing;
         }

         return !component.ArticleInDbExists ? ErrorArticleIsNotLinked(component) : CreateOccurrenceCommand(component);
      }

      /// <summary>
      /// The context check stops one import from requesting a second occurrence for the same
      /// instance ids.
      /// </summary>
      static bool ShouldCreateOccurrence(IAmCreateOccurrenceTarget component, ICommandGenerationContext context)
      {
         return !component.OccurrenceInDbExists && !context.OccurrenceWillBeCreatedInDb(component.InstanceInModelIds);
      }

      static Either<ICommandRequest, ICommandRequestFailure> CreateOccurrenceCommand(IAmCreateOccurrenceTarget component)
      {
         return new CreateOccurrenceForComponent
                {
                   ComponentIds = component.InstanceInModelIds.ToList(),
                   ArticleId = component.InDbArticleId,
                   Quantity = component.InstanceInModelIds.Count(),
                   Description = string.Format(Language.GetLang("LANG_CREATE_NEW_OCCURRENCE_OF_TYPE"), component.Instances.GetModelledArticle().Description)
                };
      }

      static Either<ICommandRequest, ICommandRequestFailure> ErrorArticleIsNotLinked(IAmCreateOccurrenceTarget component)
      {
         var createOccurrenceRequestFailureDescription = component.InstanceInModelDescriptions.Aggregate((res, i) => res + ", " + i);
         // DefaultIfEmpty lets Aggregate run on an empty list and yields an empty string; article
         // descriptions A and B become "A", "B" with the quotes.
         var occurrenceFailureDescription = string.Format(Language.GetLang("LANG_FAMILY_SYMBOL_IS_NOT_LINKED_TO_GALTENIX_ITEM"), component.ArticleInModelDescriptions.Select(x => $"\"{x}\"").DefaultIfEmpty(string.Empty).Aggregate((res, next) => res + ", " + next));
         
         return new CommandRequestFailure
                {
                   DomainObjectDescription = createOccurrenceRequestFailureDescription,
                   ErrorDescription = occurrenceFailureDescription
                };
      }

      static Maybe<Either<ICommandRequest, ICommandRequestFailure>> Nothing => Maybe<Either<ICommandRequest, ICommandRequestFailure>>.Nothing;
   }
}
