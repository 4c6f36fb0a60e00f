/*
 * Renders a set of Revit views to PNG files in a temp folder and reports which file belongs to
 * which view. ExportImages wraps the work in a transaction that is always rolled back.
 * DoExportImages clears and recreates the folder, sets export options using a pixel size stored in
 * the registry, and exports. It then turns known Revit exceptions into GaltenixException and pairs
 * views with files by name. Views whose file cannot be matched are left out of the result rather
 * than reported.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Desktop.Common.Registry;
using Frontend.Infrastructure;
using Infrastructure;
using Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Registry = Desktop.Common.Registry.Registry;

namespace Torvoza.Galtenix.Revit.Classes.InstanceImageImport
{
    public class ExportImageService
    {
        private readonly IRevitCommandData data;

        public class Input
        {
            public ElementId ViewId { get; set; }
            public string ViewName { get; set; }
        }

        public class Output
        {
            public ElementId ViewId { get; set; }
            public string FileName { get; set; }
        }
        
        public ExportImageService(IRevitCommandData data)
        {
            this.data = data;
        }

        public IEnumerable<Output> ExportImages(IEnumerable<Input> viewIds)
        {
            IList<Output> images;

            using (var tx = new Transaction(data.Document))
            {
                tx.Start("Export images");
                images = DoExportImages(viewIds).ToList();
                // Rolling back discards whatever the export changed in the document. The list is
                // built first, so the export has finished before the rollback.
                tx.RollBack();
            }

            return images;
        }

        public IEnumerable<Output> DoExportImages(IEnumerable<Input> viewInfoContainers)
        {
            // The input is enumerated twice below, once for the view id list and once for
            // matching, so it is turned into a list once.
            viewInfoContainers = viewInfoContainers.AsList();
            var exportFolderPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "galtenix_revit_image_export");

            try
            {
                // Emptying the folder stops files from an earlier export from being matched to
                // these views.
                if (System.IO.Directory.Exists(exportFolderPath))
                {
                    FileSystemHelper.ForceDeleteDirectory(exportFolderPath);
                }
                System.IO.Directory.CreateDirectory(exportFolderPath);
            }
            catch (System.IO.IOException e)
            {
                MessageBox.Show(e.Message);
            }

            // The pixel size comes from the registry, with 800 as the fallback; both view file
            // types are set to PNG.
            var imageExportOptions = new ImageExportOptions()
            {
                PixelSize = Registry.ReadInt(Registry.Key.ExportImageSize, 800),
                ExportRange = ExportRange.SetOfViews,
                FilePath = System.IO.Path.Combine(exportFolderPath, "exported"),
                HLRandWFViewsFileType = Autodesk.Revit.DB.ImageFileType.PNG,
                ShadowViewsFileType = Autodesk.Revit.DB.ImageFileType.PNG
            };

            imageExportOptions.SetViewsAndSheets(viewInfoContainers.Select(x => x.ViewId).ToList());
            try
            {
                // Dispatcher processing is disabled for the duration of the export and restored
                // when the returned object is disposed.
                using (GaltenixClient.Current.Dispatcher.DisableProcessing())
                {
                    data.Document.ExportImage(imageExportOptions);
                }
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException e)
            {
                // This exact message is turned into a viewer-mode error; any other
                // InvalidOperationException is rethrown unchanged.
                if (e.Message == "Exporting is not allowed in the current application mode.")
                    throw new GaltenixException("Unable to export images in Viewer mode", e);
                else
                    throw;
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException e)
            {
                throw new GaltenixException(e.Message, e);
            }
            catch (InternalException e)
            {
                throw new GaltenixException(e.Message, e);
            }

            string[] fileNames = System.IO.Directory.GetFiles(exportFolderPath);

            // Files are matched to views by the view name appearing in the exported filename; a view
            // whose name is not found is retried with dots in its name replaced by dashes.
            var foundFiles = viewInfoContainers.Select(x => new Output()
                {
                    ViewId = x.ViewId,
                    FileName = fileNames.FirstOrDefault(fileName => fileName.Contains(x.ViewName))
                        ?? fileNames.FirstOrDefault(fileName => fileName.Contains(x.ViewName.Replace(".", "-")))
                }).Where(x => x.FileName != null).ToList();

            return foundFiles;
        }
    }
}
