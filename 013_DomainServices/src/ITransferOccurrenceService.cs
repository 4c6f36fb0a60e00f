/*
 * Declares occurrence kinds, a delegate that resolves a key value to an Article, and a contract
 * that transfers occurrences from several articles to one.
 */
using System.Collections.Generic;

namespace Domain.Services
{
    public enum OccurrenceType
    {
        OccurrenceInRoom,
        SystemComponent,
        Component,
        Occurrence
    }

    public delegate Article ResolveItemIdToObject(object keyValue);

    public interface ITransferOccurrenceService
    {
        bool TransferOccurrence(IEnumerable<Article> articlesFrom, Article articleTo);
    }
}
