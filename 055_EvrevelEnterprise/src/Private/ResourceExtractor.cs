/*
 * Writes an embedded resource's bytes to a file, replacing the file only when it is missing or its
 * length differs from the resource.
 */
using System.IO;

namespace Evrevel.Enterprise.Private
{
    static class ResourceExtractor
    {
        public static void ToFile(string resourceName, string filename)
        {
            FileInfo fileInfo = new FileInfo(filename);

            object obj = Evrevel.Enterprise.Properties.Resources.ResourceManager.GetObject(resourceName);
            byte[] data = (byte[])obj;

            // A file of the same length but different bytes is left as it is.
            if (!fileInfo.Exists || fileInfo.Length != data.Length)
            {
                using (FileStream file = new FileStream(filename, FileMode.Create))
                {
                    file.Write(data, 0, data.Length);
                }
            }
        }
    }
}
