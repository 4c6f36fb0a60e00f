/*
 * Pairs a domain file with an untyped context object; both are fixed at construction.
 */
using Domain;

namespace SYVARO.Files.Model
{
    public class FileWithContext
    {
        public FileWithContext(File file, object fileContext)
        {
            File = file;
            FileContext = fileContext;
        }

        public File File { get; private set; }

        public object FileContext { get; private set; }
    }
}
