/*
 * Request form of an article swap, built by SwapArticleRequestProvider and turned into a
 * SwapArticleCommand by SwapToNewArticleValidator.
 */
using Infrastructure.Integration.Commands;
using Integration.Components.Concepts;

namespace Integration.Import
{
    public class SwapToNewArticleRequest : CommandRequest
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
