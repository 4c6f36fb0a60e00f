/*
 * Command naming a planned occurrence and the new planned article id to apply to it.
 */
namespace Integration.Import
{
    using Infrastructure.Integration.Commands;
    using Integration.Components.Concepts;

    public class SwapArticleToThisOccurrenceCommand : ICommand
    {
        public PlannedOccurrenceId OccurrenceId { get; set; }

        public PlannedArticleId NewArticleId { get; set; }
    }
}
