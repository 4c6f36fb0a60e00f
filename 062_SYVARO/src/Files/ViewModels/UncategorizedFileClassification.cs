/*
 * Holds only a full name for a file classification entry.
 */
namespace SYVARO.Files.ViewModels
{
    public class UncategorizedFileClassification
    {
        public string FullName { get; set; }
    }
}
