/*
 * Contract for suggesting replacement articles for occurrences and for swapping the article of an
 * occurrence.
 */
using System.Collections.Generic;

namespace Domain.Services
{
    public interface IArticleSwapper
    {
        /// <summary>
        /// The overloads accept abstract, template or room occurrences. One overload also takes a
        /// SwapOptions value, which GetSwapOptionFor can supply.
        /// </summary>
        IEnumerable<Article> GetSuggestions(IEnumerable<AbstractOccurrence> occurrences);
        IEnumerable<Article> GetSuggestions(IEnumerable<TemplateOccurrence> occurrences);
        IEnumerable<Article> GetSuggestions(IEnumerable<Occurrence> occurrences);
        IEnumerable<Article> GetSuggestions(IEnumerable<Occurrence> occurrences, SwapOptions swapOption);
        IEnumerable<Article> GetArticlesToSwapForSubArticleCateogry(IEnumerable<Occurrence> occurrences, SubArticleCategory category);
        /// <summary>
        /// CanSwap and Swap each work on one occurrence at a time.
        /// </summary>
        bool CanSwap(AbstractOccurrence occurrence);
        void Swap(AbstractOccurrence occurrence, Article article);
        SwapOptions GetSwapOptionFor(IEnumerable<Occurrence> occurrences);
    }
}
