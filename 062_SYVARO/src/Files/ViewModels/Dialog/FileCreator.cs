/*
 * Turns a file on disk plus a set of linked domain items into the matching typed domain file. Each
 * overload passes the disk file's display name and full path, along with the items, to the factory
 * for that kind. The compiler picks the overload from the element type of the sequence passed in.
 * The five factories are injected once and never replaced, so the creator holds no other state.
 */
using System.Collections.Generic;
using SYVARO.Files.Model;
using Domain;
using Domain.Services.Files;

namespace SYVARO.Files.ViewModels.Dialog
{
    public class FileCreator : IFileCreator
    {
        private readonly IArticleFileFactory articleFileFactory;
        private readonly IOccurrenceFileFactory occurrenceFileFactory;
        private readonly IProductFileFactory productFileFactory;
        private readonly IProjectFileFactory projectFileFactory;
        private readonly ISystemFileFactory systemFileFactory;

        /// <summary>
        /// Each factory is stored as given without a null check, so a missing factory shows up only
        /// when its overload is called.
        /// </summary>
        public FileCreator(IArticleFileFactory articleFileFactory, IOccurrenceFileFactory occurrenceFileFactory,
            IProductFileFactory productFileFactory, IProjectFileFactory projectFileFactory,
            ISystemFileFactory systemFileFactory)
        {
            this.articleFileFactory = articleFileFactory;
            this.occurrenceFileFactory = occurrenceFileFactory;
            this.productFileFactory = productFileFactory;
            this.projectFileFactory = projectFileFactory;
            this.systemFileFactory = systemFileFactory;
        }

        public ArticleFile CreateFor(FileOnDisk fileOnDisk, IEnumerable<Article> articles)
        {
            return articleFileFactory.Create(fileOnDisk.Name, fileOnDisk.PathAndFileName, articles);
        }

        public OccurrenceFile CreateFor(FileOnDisk fileOnDisk, IEnumerable<Occurrence> occurrences)
        {
            return occurrenceFileFactory.Create(fileOnDisk.Name, fileOnDisk.PathAndFileName, occurrences);
        }

        public ProductFile CreateFor(FileOnDisk fileOnDisk, IEnumerable<Product> products)
        {
            return productFileFactory.Create(fileOnDisk.Name, fileOnDisk.PathAndFileName, products);
        }

        /// <summary>
        /// Project files are the one kind keyed by classifications rather than linked items.
        /// </summary>
        public ProjectFile CreateFor(FileOnDisk fileOnDisk, IEnumerable<FileClassification> fileClassifications)
        {
            return projectFileFactory.Create(fileOnDisk.Name, fileOnDisk.PathAndFileName, fileClassifications);
        }

        /// <summary>
        /// The element type is qualified as Domain.System so it is not read as the System
        /// namespace.
        /// </summary>
        public SystemFile CreateFor(FileOnDisk fileOnDisk, IEnumerable<Domain.System> systems)
        {
            return systemFileFactory.Create(fileOnDisk.Name, fileOnDisk.PathAndFileName, systems);
        }
    }
}
