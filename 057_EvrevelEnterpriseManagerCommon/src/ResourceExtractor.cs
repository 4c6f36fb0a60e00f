using System.IO;
using System.Resources;

namespace Evrevel.Enterprise.Manager.Common
{
    /// <summary>
    /// Writes a binary resource (e.g. a native library shipped inside an assembly) out to a file.
    /// </summary>
    public static class ResourceExtractor
    {
        /// <summary>
        /// Writes the byte-array resource to the file, replacing it; throws when the resource is
        /// missing.
        /// </summary>
        public static void ExtractResourceToFile(ResourceManager resources, string resourceName, string fileName)
        {
            byte[] data = resources.GetObject(resourceName) as byte[];
            if (data == null)
                throw new FileNotFoundException("Resource not found: " + resourceName, fileName);
            File.WriteAllBytes(fileName, data);
        }
    }
}
