/*
 * Outcomes of the add-file task dialog: attach the file to articles, occurrences or products, or
 * cancel.
 */
using Domain;
using Infrastructure;
using SYVARO.Files.Model;

namespace SYVARO.Files.Services
{
    public enum AddOccurrenceFileTaskDialogServiceResult
    {
        AddFileToArticles,
        AddFileToOccurrences,
        AddFileToProducts,
        Cancel
    }
}
