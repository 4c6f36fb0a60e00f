/*
 * Builds a typed file record from one file on disk for a set of owners: articles, occurrences,
 * products, file classifications or systems, each overload returning its own file type.
 * DialogContext says whether a dialog runs modal or in a pane.
 */
using Domain;
using System.Collections.Generic;
using SYVARO.Files.Model;

namespace SYVARO.Files.ViewModels.Dialog
{
    public enum DialogContext
    {
        Modal,
        Pane
    }
    public interface IFileCreator
    {
        ArticleFile CreateFor(FileOnDisk fileOnDisk, IEnumerable<Article> articles);
        OccurrenceFile CreateFor(FileOnDisk fileOnDisk, IEnumerable<Occurrence> occurrences);
        ProductFile CreateFor(FileOnDisk fileOnDisk, IEnumerable<Product> products);
        ProjectFile CreateFor(FileOnDisk fileOnDisk, IEnumerable<FileClassification> fileClassifications);
        SystemFile CreateFor(FileOnDisk fileOnDisk, IEnumerable<Domain.System> systems);
    }
}
