/*
 * Downloads, checks and uploads the family file of an article; download returns the file name
 * through an out parameter.
 */
using Domain;
using Frontend.Infrastructure.FileServices;
using Infrastructure.Syntax;

namespace Torvoza.Galtenix.Revit.FamilyManagment
{
    public interface IDbFamilyFileManager
    {
        /// <summary>
        /// The bool reports success, and progress goes to the given IFileProgress.
        /// </summary>
        bool DownloadFamilyFile(Article article, out string filename, IFileProgress fileProgress);
        bool HasFamilyFile(Article article);
        bool UploadFamilyFile(Article article, string filePath, string filename, IFileProgress fileProgress);
    }
}
