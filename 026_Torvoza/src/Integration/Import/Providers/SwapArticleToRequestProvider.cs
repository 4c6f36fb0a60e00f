/*
 * Generates a SwapArticleToThisOccurrenceRequest for an imported component when the detection
 * service reports a swap-to scenario. The new article is the common article id taken from the
 * component's instances. If that id is empty, a failure naming the database occurrence is returned
 * instead. All other components yield Nothing.
 */
using Integration.Components.Grouping;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Import.InitialState;
namespace Integration.Import.Providers
{
    public class SwapArticleToRequestProvider : IRequestProviderSingle<ComponentToImport>
    {
        private readonly ISwapArticleScenarioDetectionService swapArticleScenarioDetectionService;

        public SwapArticleToRequestProvider(ISwapArticleScenarioDetectionService swapArticleScenarioDetectionService)
        {
            this.swapArticleScenarioDetectionService = swapArticleScenarioDetectionService;
        }

        public Maybe<Either<ICommandRequest, ICommandRequestFailure>> AppliesTo(ComponentToImport forObject, ICommandGenerationContext context)
        {
            if (swapArticleScenarioDetectionService.IsSwapToScenario(forObject)) 
            {
                return SwapArticleCommand(forObject);
            }

            return Maybe<Either<ICommandRequest, ICommandRequestFailure>>.Nothing;
        }

        private Either<ICommandRequest, ICommandRequestFailure> SwapArticleCommand(ComponentToImport componentToImport)
        {
            // Unlike the swap-from provider, the target here comes from the imported instances
            // themselves rather than from previously linked ones.
            Integration.Components.Concepts.PlannedArticleId newArticleId = componentToImport.Instances.GetCommonArticleIdFromInstances();
            if (newArticleId.IsEmpty())
            {
                var failure = new CommandRequestFailure();
                failure.ErrorDescription = "Unable to find correct item to swap to.";
                failure.DomainObjectDescription = componentToImport.OccurrenceInDbDescription;
                return Either.Error<ICommandRequest, ICommandRequestFailure>(failure);
            }

            var swapArticle = new SwapArticleToThisOccurrenceRequest();
            swapArticle.OccurrenceId = componentToImport.OccurrenceInDb.Value.Id;
            swapArticle.NewArticleId = newArticleId;
            // The request converts implicitly to the success side of the returned Either.
            return swapArticle;
        }
    }
}
