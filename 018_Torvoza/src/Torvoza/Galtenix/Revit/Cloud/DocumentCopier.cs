/*
 * Makes a working copy of the active model and its linked files so they can be changed without
 * touching the originals. OpenBackgroundCopy first checks that every path is non-blank and exists,
 * and throws a GaltenixException before anything is copied. It then copies the model and each
 * dependency into the working folder under their own file names, and opens the model copy through
 * the Revit application.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Classes;
using Infrastructure;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.Cloud
{
    public class DocumentCopier
    {
        public static Document OpenBackgroundCopy(
            Application application, string activeDocumentPath, 
            string workingDirectory,
            IEnumerable<LinkedFile> dependencies)
        {
            // The sequence is materialized once because it is enumerated twice, by the existence
            // check and by the copy loop.
            dependencies = dependencies as IList<LinkedFile> ?? dependencies.ToList();

            Func<string, bool> fileExists = path =>
            {
                return !string.IsNullOrWhiteSpace(path) && File.Exists(path);
            };

            if (!fileExists(activeDocumentPath) ||
                dependencies.Any(file => !fileExists(file.Path)))
            {
                throw new GaltenixException("Please save the current model and all its linked models (if there are any) " +
                                          "before uploading them to the cloud.");
            }

            // copy files
            var newActiveModelPath = CopyWithSameFileName(activeDocumentPath, workingDirectory);

            foreach (var dependency in dependencies)
            {
                CopyWithSameFileName(dependency.Path, workingDirectory);
            }

            return application.OpenDocumentFile(newActiveModelPath);
        }

        private static string CopyWithSameFileName(string sourcePath, string destinationFolder)
        {
            var destinationPath = Path.Combine(destinationFolder, Path.GetFileName(sourcePath));

            File.Copy(sourcePath, destinationPath, true);
            // Resetting the attributes to Normal clears flags such as read-only, so the copy can
            // be modified and saved later.
            File.SetAttributes(destinationPath, FileAttributes.Normal);

            return destinationPath;
        }
    }
}
