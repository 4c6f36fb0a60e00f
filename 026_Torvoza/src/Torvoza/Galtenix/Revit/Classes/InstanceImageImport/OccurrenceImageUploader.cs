/*
 * For one occurrence, gets or creates its direction views and exports the printable ones as
 * images. It then deletes the occurrence's stored images that carry the same names and uploads
 * each exported file with its view name as the note. Files are linked back to views by view id, so
 * a view without an exported file is skipped.
 */
using Autodesk.Revit.DB;
using Desktop.Common.Images.Services;
using Domain;
using Domain.Services.Images;
using Integration.Concepts.Model;
using System.IO;
using System.Linq;
using File = System.IO.File;

namespace Torvoza.Galtenix.Revit.Classes.InstanceImageImport
{
    public class OccurrenceImageUploader 
    {
        private readonly IImageUploadService serviceUploadImage;
        private readonly InstanceViewCreator serviceCreateViews;
        private readonly ExportImageService serviceExportImage;
        private readonly Infrastructure.Data.ISqlExecuter sqlExecuter;

        public OccurrenceImageUploader(InstanceViewCreator serviceCreateViews, ExportImageService serviceExportImage, IImageUploadService serviceUploadImage,
            Infrastructure.Data.ISqlExecuter sqlExecuter)
        {
            this.serviceUploadImage = serviceUploadImage;
            this.serviceCreateViews = serviceCreateViews;
            this.serviceExportImage = serviceExportImage;
            this.sqlExecuter = sqlExecuter;
        }
        
        public void Upload(IExternalItem externalItem, Occurrence occurrence)
        {
            // The item must be a RevitInstance wrapping a FamilyInstance; otherwise the casts
            // throw InvalidCastException. Views that cannot be printed are dropped before export.
            var viewsToTakePicturefrom = serviceCreateViews.GetOrCreateViews((FamilyInstance)((RevitInstance)externalItem).RevitElement, occurrence.Id.ToString())
                .Where(x => x.View.CanBePrinted).ToList();

            var imageFiles = serviceExportImage.ExportImages(viewsToTakePicturefrom.Select(x => new ExportImageService.Input()
            {
                ViewId = x.View.Id,
                ViewName = x.View.Name
            })).ToList();

            var uploadFileList = viewsToTakePicturefrom.Select(x => new
            {
                UniqueName = x.UniqueName,
                File = imageFiles.FirstOrDefault(file => file.ViewId == x.View.Id)
            }).Where(x => x.File != null).ToList();

            //Delete already clanged files
            serviceUploadImage.Service.DeleteImages(new[] { 
                new DeleteImageInput()
                {
                    // Removes the occurrence's existing images under these unique names before the
                    // new ones are uploaded.
                    EntityId = occurrence.Id,
                    ImageNames = uploadFileList.Select(x => x.UniqueName)
                }
            }, sqlExecuter);

            foreach (var imageFile in uploadFileList)
            {
                byte[] fileBytes = File.ReadAllBytes(imageFile.File.FileName);

                // The callback tags each new image with its view's unique name and saves that
                // metadata through the same SQL executer.
                serviceUploadImage.UploadNewImage(fileBytes, occurrence, image => {

                    image.Note = imageFile.UniqueName;
                    image.Position = 1;
                    serviceUploadImage.Service.UpdateImageMetadata(image, sqlExecuter);

                }, sqlExecuter);
            }
        }
    }
}
