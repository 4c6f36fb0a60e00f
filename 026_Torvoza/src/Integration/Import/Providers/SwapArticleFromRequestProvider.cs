/*
 * Generates a SwapArticleFromThisOccurrenceRequest for an imported component when the detection
 * service reports a swap-from scenario. The target article is looked up through instances
 * previously linked to the component's database occurrence. If no article is found, a failure that
 * describes that occurrence is returned instead of a request. Components outside this scenario get
 * Nothing.
 */
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Import.InitialState;
using Integration.Components.Concepts;

namespace Integration.Import.Providers
{
    public class SwapArticleFromRequestProvider : IRequestProviderSingle<ComponentToImport>
    {
        private readonly ISwapArticleScenarioDetectionService swapArticleScenarioDetectionService;

        public SwapArticleFromRequestProvider(ISwapArticleScenarioDetectionService swapArticleScenarioDetectionService)
        {
            this.swapArticleScenarioDetectionService = swapArticleScenarioDetectionService;
        }

        public Maybe<Either<ICommandRequest, ICommandRequestFailure>> AppliesTo(ComponentToImport forObject, ICommandGenerationContext context)
        {
            if (swapArticleScenarioDetectionService.IsSwapFromScenario(forObject))
            {
                return SwapArticleCommand(forObject);
            }

            return Maybe<Either<ICommandRequest, ICommandRequestFailure>>.Nothing;
        }

        private Either<ICommandRequest, ICommandRequestFailure> SwapArticleCommand(ComponentToImport componentToImport)
        {
            // The lookup is keyed by the id of the occurrence already in the database, not by the
            // imported instances.
            PlannedArticleId newArticleId = swapArticleScenarioDetectionService.GetPlannedArticleIdViaPreviouslyLinkedInstances(componentToImport.OccurrenceInDb.Value.Id);
            // An empty id ends generation with a failure, so no request is ever produced without a
            // target article.
            if (newArticleId.IsEmpty())
            {
                var failure = new CommandRequestFailure();
                failure.ErrorDescription = "Unable to find correct item to swap to";
                failure.DomainObjectDescription = componentToImport.OccurrenceInDbDescription;
                return Either.Error<ICommandRequest,ICommandRequestFailure>(failure);
            }

            var swapArticle = new SwapArticleFromThisOccurrenceRequest();
            swapArticle.OccurrenceId = componentToImport.OccurrenceInDb.Value.Id;
            swapArticle.NewArticleId = newArticleId;
            // The request converts implicitly to the success side of the Either, while the failure
            // branch uses Either.Error explicitly.
            return swapArticle;
        }
    }
}
