/*
 * Holds one linked model's path, link and model names, URN and upload flag, as LinkHelper fills
 * them.
 */
namespace Torvoza.Galtenix.Revit.Cloud
{
    public class LinkedFile
    {
        public string Path { get; set; }
        public string LinkName { get; set; }
        public string ModelName { get; set; }
        public string Urn { get; set; }
        public bool HasBeenUploaded { get; set; }
    }
}
