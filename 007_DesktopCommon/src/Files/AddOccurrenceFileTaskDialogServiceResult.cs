/*
 * Outcome of the add file choice: attach to articles, occurrences or products, or cancel.
 */
namespace Desktop.Common.Files
{
    public enum AddOccurrenceFileTaskDialogServiceResult
    {
        AddFileToArticles,
        AddFileToOccurrences,
        AddFileToProducts,
        Cancel
    }
}
