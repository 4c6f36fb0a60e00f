/*
 * Copies a named byte resource to a file, skipping the write when a file of equal length already
 * exists.
 */
using System.IO;
using Evrevel.Enterprise.Properties;

namespace Evrevel.Enterprise.Private
{
    static class ResourceExtractor
    {
        public static void ToFile(string resourceName, string filename)
        {
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(filename);

            object object_ = Resources.ResourceManager.GetObject(resourceName);
            byte[] resource = (byte[])object_;
            // Only the length is compared, so an existing file of the same size is kept even if
            // its bytes differ.
            if (!fileInfo.Exists || fileInfo.Length != resource.Length)
            {
                using (FileStream fs = new FileStream(filename, FileMode.Create))
                {
                    fs.Write(resource, 0, resource.Length);
                }
            }
        }
    }
}
