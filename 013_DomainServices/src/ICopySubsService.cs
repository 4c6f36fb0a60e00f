/*
 * Copies sub-items from one article either to one article or to a list of articles.
 */
using System.Collections.Generic;

namespace Domain.Services
{
    public interface ICopySubsService
    {
        void CopySubs(Article from, Article to);
        void CopySubs(Article from, IList<Article> to);
    }
}
