/*
 * Lists the files under a path that match a search pattern, as FileInfo.
 */
using System.Collections.Generic;
using System.IO;

namespace Infrastructure.Framework.Execution
{
    public interface IFileSystem
    {
        IEnumerable<FileInfo> GetFilesFrom(string path, string searchPattern);
    }
}
