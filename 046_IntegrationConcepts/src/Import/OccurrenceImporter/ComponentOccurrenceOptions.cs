/*
 * Settings for ComponentOccurrenceByClassificationToSaveValidator when it handles new occurrences.
 * They cover which articles are allowed, how a missing article is created and classified, the run
 * number stamped on items, and the product to find or create when HasProduct is set.
 */
using System.Collections.Generic;
using Domain;

namespace Integration.Concepts.Import.OccurrenceImporter
{
    public class ComponentOccurrenceOptions
    {

        public IEnumerable<Article> AllowedArticles { get; set; }

        public string RunNo { get; set; }

        public string ArticleName { get; set; }

        public bool CreateArticleIfNotFound { get; set; }

        public int LevelIdForNewItems { get; set; }

        public int ClassificationId { get; set; }

        public int ClassificationTypeId { get; set; }

        public int SystemClassificationTypeId { get; set; }

        public string ProductName { get; set; }

        public string ProductNumber { get; set; }

        public string ProductSupplier { get; set; }

        public string ProductManufacturer { get; set; }

        public bool HasProduct { get; set; }
    }
}
