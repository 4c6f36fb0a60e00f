/*
 * Marks the tree node and selection for files without classification.
 */
namespace Desktop.Common.FileClassifications
{
    using Domain;

    public class UncategorizedFileClassification : ISupportFile
    {
        public string FullName { get; set; }
    }
}
