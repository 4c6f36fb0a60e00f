/*
 * Command carrying the occurrence to change and the planned article it should switch to, handled
 * by SwapArticleExecutor.
 */
using Infrastructure.Integration.Commands;
using Integration.Components.Concepts;

namespace Integration.Import
{
    public class SwapArticleCommand : ICommand
    {
        public PlannedOccurrenceId OccurrenceId
        {
            get; set;
        }

        public PlannedArticleId NewArticleId
        {
            get; set;
        }
    }
}
