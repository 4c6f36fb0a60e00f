/*
 * Decides, for one component marked for occurrence creation, whether to emit a create request, a
 * failure, or nothing. ApppliesTo first drops components whose occurrence already exists in the
 * database or is already pending creation in the shared generation context. It then branches on
 * whether the modelled article is linked to a database article. A linked article yields a
 * CreateOccurrenceForComponent request, and an unlinked one yields a CommandRequestFailure naming
 * the instances and model articles involved.
 */
using System;
using System.Linq;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Components;
using Integration.Components.Grouping;
using Integration.Import.InitialState;
using Torvoza.Galtenix.Language;
using static Torvoza.Galtenix.Language.Language;

namespace Integration.Import.Providers
{
    public class CreateOccurrenceCommandProvider : IRequestProviderSingle<IAmCreateOccurrenceTarget>
    {
        public Maybe<Either<ICommandRequest, ICommandRequestFailure>> ApppliesTo(IAmCreateOccurrenceTarget component, ICommandGenerationContext context)
        {
            // Returning Nothing means this provider does not apply, which is distinct from
            // returning a failure.
            if (!ShouldCreateOccurrence(component, context))
                return Nothing;

            return (component.ArticleInDbExists)
                ? CreateOccurrenceCommand(component)
                : ErrorArticleIsNotLinked(component);
        }

        /// <summary>
        /// Asking the context stops a second create request when the same instance ids are already
        /// covered by a pending creation in this generation pass.
        /// </summary>
        static bool ShouldCreateOccurrence(IAmCreateOccurrenceTarget component, ICommandGenerationContext context)
        {
            return !component.OccurrenceInDbExists && 
                   !context.OccurrenceWillBeCreatedInDb(component.InstanceInModelIds);
        }

        private static Either<ICommandRequest, ICommandRequestFailure> CreateOccurrenceCommand(IAmCreateOccurrenceTarget component)
        {
            // One occurrence is created per component, with its quantity set to the number of
            // model instance ids. For example, three instances give Quantity 3. InDbArticleId is
            // cast to int.
            return new CreateOccurrenceForComponent
            {
                ComponentIds = component.InstanceInModelIds.ToList(),
                ArticleId = (int)component.InDbArticleId,
                Quantity = component.InstanceInModelIds.Count(),
                Description = string.Format(GetLang("LANG_CREATE_NEW_OCCURRENCE_OF_TYPE"), component.Instances.GetModelledArticle().Description),
            };
        }

        private static Either<ICommandRequest, ICommandRequestFailure> ErrorArticleIsNotLinked(IAmCreateOccurrenceTarget component)
        {
            return new CommandRequestFailure
            {
                DomainObjectDescription = component.InstanceInModelDescriptions.Aggregate((res, i) => res + ", " + i),
                ErrorDescription = string.Format(GetLang("LANG_FAMILY_SYMBOL_IS_NOT_LINKED_TO_GALTENIX_ITEM"), 
                                                component.ArticleInModelDescriptions.Select(x => $"\"{x}\"").DefaultIfEmpty(string.Empty).Aggregate((res, next) => res + ", " + next))
            };
        }
        static Maybe<Either<ICommandRequest, ICommandRequestFailure>> Nothing
            => Maybe<Either<ICommandRequest, ICommandRequestFailure>>.Nothing;
    }
}
