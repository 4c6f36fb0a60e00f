/*
 * Executes a SwapArticleToThisOccurrenceCommand. It loads the occurrence and the planned article
 * by their ids, lets the article swapper replace the occurrence's article, and saves the
 * occurrence. A missing occurrence or article, or an InvalidOperationException during the swap or
 * save, ends in a CommandPipelineException. When the swapper refuses the occurrence, a failed
 * result with no events is returned.
 */
using Domain.Services;
using Infrastructure.Integration;
using Infrastructure.Integration.Commands;
using Infrastructure.ORM.Persistence;
using System;
using Integration.Import.Services;

namespace Integration.Import.Providers
{
    public class SwapArticleToThisOccurrenceExecutor : CommandExecutor<SwapArticleToThisOccurrenceCommand>
    {
        private readonly IOccurrencesManager occurrenceManager;

        private readonly IPlannedItemsManager plannedArticleManager;

        private readonly IArticleSwapper articleSwapper;

        private readonly IDbItemPersister<Domain.Occurrence> occurrencePersister;

        public SwapArticleToThisOccurrenceExecutor(
            IOccurrencesManager occurrenceManager,
            IPlannedItemsManager plannedArticleManager,
            IArticleSwapper articleSwapper,
            IDbItemPersister<Domain.Occurrence> occurrencePersister)
        {
            this.occurrenceManager = occurrenceManager;
            this.plannedArticleManager = plannedArticleManager;
            this.articleSwapper = articleSwapper;
            this.occurrencePersister = occurrencePersister;
        }

        public override ICommandExecutionResult ExecuteConcrete(SwapArticleToThisOccurrenceCommand cmd)
        {
            // Occurrences are looked up by a string-valued planned id, so the integer id from the
            // command is converted first.
            var oldOccurrence = this.occurrenceManager.GetByID(
                new Integration.Components.Concepts.PlannedOccurrenceId { Value = cmd.OccurrenceId.ToString() });
            if (oldOccurrence == null)
            {
                throw new CommandPipelineException(string.Format(Languages.Language.GetLang("LANG_UNABLE_TO_FETCH_THE_OCCURRENCE_BY_INTERNAL_ID"), cmd.OccurrenceId));
            }

            // Both lookups happen before any change, so a missing article leaves the occurrence
            // untouched.
            var plannedArticle = this.plannedArticleManager.GetById(cmd.NewArticleId);
            if (plannedArticle == null)
            {
                throw new CommandPipelineException(string.Format(Languages.Language.GetLang("LANG_UNABLE_TO_FETCH_THE_ARTICLE_BY_INTERNAL_ID"), cmd.NewArticleId));
            }

            // Only InvalidOperationException is translated into a pipeline exception, keeping its
            // message; any other exception propagates unchanged.
            try
            {
                if (this.articleSwapper.CanSwap(oldOccurrence))
                {
                    this.articleSwapper.Swap(oldOccurrence, plannedArticle);
                    var saved = this.occurrencePersister.Save(oldOccurrence);
                    // IsSuccessful mirrors the persister's boolean, and the event records both the
                    // occurrence and the new article.
                    return new CommandExecutorResult()
                    {
                        IsSuccessful = saved,
                        Events = new[] { new ArticleSwappedToThisOccurrence() { 
                            // The command's article id is explicitly cast to int for the event.
                            NewArticleId = (int)cmd.NewArticleId,
                            OccurrenceId = oldOccurrence.Id
                        } }
                    };
                }
            }
            catch (InvalidOperationException exception)
            {
                throw new CommandPipelineException(exception.Message);
            }

            // Reached only when CanSwap returns false for the occurrence.
            return new CommandExecutorResult() { IsSuccessful = false };
        }
    }
}
