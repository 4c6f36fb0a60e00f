/*
 * Executes a command that replaces the article on one planned occurrence. It fetches the
 * occurrence and the new article, lets the swapper change the occurrence when it allows that,
 * saves the occurrence and reports an ArticleSwappedFromThisOccurrence event. A missing occurrence
 * or article raises CommandPipelineException with a localised message. An
 * InvalidOperationException from the swap or the save raises it with the original message.
 */
using System;

using Infrastructure.Integration;
using Infrastructure.Integration.Commands;
using Infrastructure.ORM.Persistence;
using Integration.Components.Concepts;
using Integration.Import.Services;
using Languages;
using Domain;
using Domain.Services;

namespace Integration.Import.Providers
{
    public class SwapArticleFromThisOccurrenceExecutor : CommandExecutor< SwapArticleFromThisOccurrenceCommand >
    {
        private readonly IOccurrencesManager          occurrenceManager;
        private readonly IPlannedItemsManager         plannedArticleManager;
        private readonly IArticleSwapper              articleSwapper;
        private readonly IDbItemPersister< Occurrence > occurrencePersister;

        public SwapArticleFromThisOccurrenceExecutor( IOccurrencesManager occurrenceManager,
                                                      IPlannedItemsManager plannedArticleManager,
                                                      IArticleSwapper articleSwapper,
                                                      IDbItemPersister< Occurrence > occurrencePersister )
        {
            this.occurrenceManager      = occurrenceManager;
            this.plannedArticleManager  = plannedArticleManager;
            this.articleSwapper         = articleSwapper;
            this.occurrencePersister    = occurrencePersister;
        }

        public override ICommandExecutionResult ExecuteConcrete( SwapArticleFromThisOccurrenceCommand cmd  )
        {
            // The command's id is turned into text and then explicitly converted to
            // PlannedOccurrenceId before the lookup; a null result stops the command with a
            // localised message naming that id.
            var occurrence = occurrenceManager.GetByID( (PlannedOccurrenceId)cmd.OccurrenceId.ToString() );
            if (occurrence == null)
            {
                var msg = string.Format( Language.GetLang( "LANG_UNABLE_TO_FETCH_THE_OCCURRENCE_BY_INTERNAL_ID"), cmd.OccurrenceId );
                throw new CommandPipelineException( msg );
            }

            var newArticle = plannedArticleManager.GetById( cmd.NewArticleId );
            if (newArticle == null)
            {
                var msg = string.Format( Language.GetLang( "LANG_UNABLE_TO_FETCH_THE_ARTICLE_BY_INTERNAL_ID" ), cmd.NewArticleId );
                throw new CommandPipelineException( msg );
            }
            try
            {
                // Swap runs before Save so the persisted occurrence already carries the new
                // article; IsSuccessful mirrors what the persister returns.
                if (articleSwapper.CanSwap( occurrence ))
                {
                    articleSwapper.Swap( occurrence, newArticle );

                    var result = occurrencePersister.Save( occurrence );

                    return new CommandExecutorResult()
                    {
                        IsSuccessful = result,
                        Events = new[]
                        {
                            new ArticleSwappedFromThisOccurrence()
                            {
                                // The article id is cast to int for the event, while the
                                // occurrence id comes from the loaded occurrence.
                                NewArticleId = (int)cmd.NewArticleId,
                                OccurrenceId = occurrence.Id
                            }
                        }
                    };
                }
            }
            catch (InvalidOperationException ex)
            {
                // Only the message is kept; the caught exception itself is not passed on.
                throw new CommandPipelineException( ex.Message );
            }
            
            // Reached when CanSwap refuses the occurrence: nothing is changed or saved, and no
            // event is returned.
            return new CommandExecutorResult()
            {
                IsSuccessful = false
            };
        }
    }
}
