/*
 * Holds the files picked for adding, each as a display name plus a full path. The list constructor
 * keeps only paths that exist at that moment and takes each name from its path. The single-file
 * constructors store the given file without checking it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SYVARO.Files.Model
{
    public class FileAddData
    {
        private readonly List<FileOnDisk> files = new List<FileOnDisk>();

        public FileAddData()
        {
        }

        public FileAddData(IEnumerable<string> files)
        {

            // For example, C:\docs\a.pdf becomes the name a.pdf with that full path; a path that
            // has been deleted is skipped.
            var addFiles = files.Where(file => System.IO.File.Exists(file)).Select(file => new FileOnDisk(Path.GetFileName(file), file));
            this.files.AddRange(addFiles);
        }

        public FileAddData(string name, string pathAndFileName) : this(new FileOnDisk(name, pathAndFileName))
        {
        }

        public FileAddData(FileOnDisk file)
        {
            files.Add(file);
        }

        /// <summary>
        /// Returns the internal list itself, so changes made through it change this object.
        /// </summary>
        public IList<FileOnDisk> Files
        {
            get { return files; }
        }
    }
}
