/*
 * Exception raised when occurrences fit none of the article group types.
 */
using System;

namespace Integration.Components.Grouping
{
    public class ArticleGroupUnknownException : Exception
    {
        public ArticleGroupUnknownException(string message) : base(message)
        {
        }
    }
}
