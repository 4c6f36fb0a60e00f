/*
 * Request counterpart of the swap command, carrying the same occurrence id and new article id
 * pair.
 */
namespace Integration.Import
{
    using Infrastructure.Integration.Commands;
    using Integration.Components.Concepts;

    public class SwapArticleToThisOccurrenceRequest : CommandRequest
    {
        public PlannedOccurrenceId OccurrenceId { get; set; }

        public PlannedArticleId NewArticleId { get; set; }
    }
}
