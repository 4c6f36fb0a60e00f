/*
 * Decides, for each component being imported, whether to request an article swap. When the
 * component's instances report a replaced family type, it produces a SwapToNewArticleRequest that
 * points the component's stored occurrence at a new planned article; otherwise it yields Nothing
 * and no request is made.
 */
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Import.InitialState;
using Integration.Components.Grouping;
using Integration.Components;
using System.Linq;

namespace Integration.Import.Providers
{
    public class SwapArticleRequestProvider : IRequestProviderSingle<ComponentToImport>
    {
        public Maybe<Either<ICommandRequest, ICommandRequestFailure>> AppliesTo(ComponentToImport forObject, ICommandGenerationContext context)
        {
            if (ShouldSwapArticle(forObject))
                return SwapArticleCommand(forObject);

            return Maybe<Either<ICommandRequest, ICommandRequestFailure>>.Nothing;
        }

        private static Either<ICommandRequest, ICommandRequestFailure> SwapArticleCommand(ComponentToImport componentToImport)
        {
            // The new article is the first planned article id found among the instances;
            // OccurrenceInDb.Value is read without a check, and First throws on an empty sequence.
            var commandRequest = new SwapToNewArticleRequest()
            {
                OccurrenceId = componentToImport.OccurrenceInDb.Value.Id,
                NewArticleId = componentToImport
                            .Instances
                            .GetPlannedArticleIdsFromInstances()
                            .First().Value
            };

            // The request converts implicitly to the request side of the Either.
            return commandRequest;
        }

        private static bool ShouldSwapArticle(ComponentToImport component)
        {
            return component.Instances.IsFamilyTypeReplaced();
        }

    }
}
