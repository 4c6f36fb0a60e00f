/*
 * Pairs a file's display name with its full path; both are set only in the constructor.
 */
namespace SYVARO.Files.Model
{
    public class FileOnDisk
    {
        public FileOnDisk(string name, string pathAndFileName)
        {
            Name = name;
            PathAndFileName = pathAndFileName;
        }

        public string Name { get; private set; }

        public string PathAndFileName { get; private set; }
    }
}
