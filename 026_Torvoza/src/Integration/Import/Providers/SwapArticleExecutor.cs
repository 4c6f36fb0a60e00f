/*
 * Carries out a SwapArticleCommand against stored data. It loads the occurrence and the target
 * planned article by their ids, asks ArticleSwapper whether the occurrence may be swapped, applies
 * the swap and saves the occurrence. A missing record, or an InvalidOperationException raised
 * while swapping or saving, becomes a CommandPipelineException. A swap that CanSwap refuses
 * returns an unsuccessful result instead of an error.
 */
using Domain;
using Domain.Services;
using Infrastructure.Integration;
using Infrastructure.Integration.Commands;
using Infrastructure.ORM.Persistence;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Import.Services;
using Languages;
using Occurrence = Domain.Occurrence;

namespace Integration.Import.Providers
{
    public class SwapArticleExecutor : CommandExecutor<SwapArticleCommand>
    {
        private readonly IOccurrencesManager occurrenceManager;
        private readonly IPlannedItemsManager plannedArticleManager;
        private readonly ArticleSwapper articleSwapper;
        private readonly IDbItemPersister<Occurrence> occurrencePersister;

        public SwapArticleExecutor(IOccurrencesManager occurrenceManager, IPlannedItemsManager plannedArticleManager, ArticleSwapper articleSwapper, IDbItemPersister<Occurrence> occurrencePersister)
        {
            this.occurrenceManager = occurrenceManager;
            this.plannedArticleManager = plannedArticleManager;
            this.articleSwapper = articleSwapper;
            this.occurrencePersister = occurrencePersister;
        }

        public override ICommandExecutionResult ExecuteConcrete(SwapArticleCommand cmd)
        {
            var occurrence = occurrenceManager.GetByID(cmd.OccurrenceId.ToString());

            // A missing occurrence stops the command with a localized message that includes the
            // requested id.
            if (occurrence == null)
            {
                var exceptionString = string.Format(Language.GetLang("LANG_UNABLE_TO_FETCH_THE_OCCURRENCE_BY_INTERNAL_ID"), cmd.OccurrenceId);
                throw new CommandPipelineException(exceptionString);
            }

            var newArticle = plannedArticleManager.GetById(cmd.NewArticleId);

            if (newArticle == null)
            {
                var exceptionString = string.Format(Language.GetLang("LANG_UNABLE_TO_FETCH_THE_ARTICLE_BY_INTERNAL_ID"), cmd.NewArticleId);
                throw new CommandPipelineException(exceptionString);
            }

            try
            {
                // When CanSwap returns false, control falls through to the unsuccessful result at
                // the end of the method.
                if (articleSwapper.CanSwap(occurrence))
                {
                    articleSwapper.Swap(occurrence, newArticle);
                    // Success mirrors the value returned by Save, so a swap whose save returns
                    // false is reported as unsuccessful.
                    var result = occurrencePersister.Save(occurrence);
                    return new CommandExecutorResult
                    {
                        IsSuccessful = result
                    };
                }
            }
            catch (System.InvalidOperationException e)
            {
                // Only InvalidOperationException is rewrapped, keeping its message, and other
                // exceptions propagate unchanged.
                throw new CommandPipelineException(e.Message);
            }

            return new CommandExecutorResult
            {
                IsSuccessful = false
            };
        }
    }
}
