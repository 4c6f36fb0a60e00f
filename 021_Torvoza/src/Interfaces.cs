/*
 * Declares two small contracts: choosing occurrences by article and occurrence id, and reporting
 * progress text.
 */
using Torvoza.Galtenix.Classes;

public interface ICanSelectOccurrence
{
    void SelectOccurrence(int nArticleId, int nOccurrenceId);
    void SelectOccurrences(Article oArticle);
}

public interface IProgressWin
{
    void AddProgLine(string message);
    void AddProgMsg(string message);
}
