using Autodesk.Revit.DB;
using Torvoza.Galtenix.Classes.Registry;
using System.Collections.Generic;
using static Torvoza.Galtenix.Classes.Registry.Registry;

namespace Torvoza.Galtenix.Revit.ArticleSync
{
    /// <summary>
    /// Class that manages the work on the options to synchronize the family images.
    /// </summary>
    public class FamilyImageExporterOptions
    {
        /// <summary>
        /// Each key names the registry value for one option, and the save and read methods must use
        /// the same key for the same property, or a setting is read back into the wrong option.
        /// </summary>
        private readonly Key generateNew3DViewKey = Key.ItemSync_GenerateNew3DImages;

        private readonly Key overwriteImagesKey = Key.ItemSync_DeleteExistingImages;

        private readonly Key uploadExisting3DViewsKey = Key.ItemSync_UploadExisting3DViews;

        private readonly Key uploadExisting2DViewsKey = Key.ItemSync_UploadExisting2DViews;

        private readonly Key uploadExistingElevationViewsKey = Key.ItemSync_UploadExistingElevationViews;

        private readonly Key addImageKey = Key.ItemSync_AddImage;
        private readonly Key importOccurrencesKey = Key.ItemSync_ImportOccurrences;
        private readonly Key deleteNotLinkedOccurrencesKey = Key.ItemSync_DeleteNotLinkedOccurrences;
        /// <summary>
        /// These two keys lack the Key suffix of the others but are used the same way by the save
        /// and read methods.
        /// </summary>
        private readonly Key uploadFamilyFiles = Key.ItemSync_UploadFamilyFiles;
        private readonly Key downloadFamilyFiles = Key.ItemSync_DownloadFamilyFiles;

        /// <summary>
        /// Standard constructor
        /// </summary>
        public FamilyImageExporterOptions()
        {
            // Every option starts from the value last saved to the registry, so a new instance
            // reflects the previous session's choices.
            ReadDefaultValuesFromRegistry();
        }

        /// <summary>
        /// Gets or sets value whether the images to add.
        /// </summary>
        public bool AddImage { get; set; }

        /// <summary>
        /// Gets or sets value whether the existing images in the DB should
        /// be deleted.
        /// </summary>
        public bool DeleteExistingImagesInDb { get; set; }

        /// <summary>
        /// Gets or sets value whether a new 3D view should be generated.
        /// </summary>
        public bool GenerateNew3DView { get; set; }

        /// <summary>
        /// Gets or sets value wheter existing 2D views should be uploaded.
        /// </summary>
        public bool UploadExisting2DViews { get; set; }

        /// <summary>
        /// Gets or sets value whether existing 3D views should be uploaded.
        /// </summary>
        public bool UploadExisting3DViews { get; set; }

        /// <summary>
        /// Gets or sets value whether existing elevation views should be uploaded.
        /// </summary>
        public bool UploadExistingElevationViews { get; set; }

        /// <summary>
        /// Gets or sets whether occurrences should be added.
        /// </summary>
        public bool ImportOccurrences { get; set; }

        /// <summary>
        /// Gets or sets whether occurrences that are not linked anymore should be
        /// deleted.
        /// </summary>
        public bool DeleteNotLinkedOccurrences { get; set; }

        /// <summary>
        /// Gets or sets whether the family files should be synchronized.
        /// </summary>
        public bool UploadFamilyFiles { get; set; }

        /// <summary>
        /// Gets or sets whether the family files should be downloaded from the database to the
        /// local cache directory.
        /// </summary>
        public bool DownloadFamilyFiles { get; set; }

        /// <summary>
        /// Gets the view types to upload.
        /// </summary>
        /// <returns>Collection with view types to upload.</returns>
        public IEnumerable<ViewType> GetViewTypes()
        {
            // The result follows a fixed order: floor plan, then 3D, then elevation. If no upload
            // flag is set, the list is empty and never null.
            var result = new List<ViewType>();

            if (UploadExisting2DViews)
            {
                // The 2D option maps only to floor plans; other 2D view types are never included.
                result.Add(ViewType.FloorPlan);
            }

            if (UploadExisting3DViews)
            {
                result.Add(ViewType.ThreeD);
            }

            if (UploadExistingElevationViews)
            {
                result.Add(ViewType.Elevation);
            }

            return result;
        }

        /// <summary>
        /// Stores all values in the registry.
        /// </summary>
        public void SaveValuesToRegistry()
        {
            // Writes all ten options with no partial save. If a key is added here,
            // ReadDefaultValuesFromRegistry needs the matching read, or the value is saved but
            // never restored.
            WriteBoolean(generateNew3DViewKey, GenerateNew3DView);
            WriteBoolean(overwriteImagesKey, DeleteExistingImagesInDb);
            WriteBoolean(uploadExisting3DViewsKey, UploadExisting3DViews);
            WriteBoolean(uploadExisting2DViewsKey, UploadExisting2DViews);
            WriteBoolean(uploadExistingElevationViewsKey, UploadExistingElevationViews);
            WriteBoolean(addImageKey, AddImage);
            WriteBoolean(importOccurrencesKey, ImportOccurrences);
            WriteBoolean(deleteNotLinkedOccurrencesKey, DeleteNotLinkedOccurrences);
            WriteBoolean(uploadFamilyFiles, UploadFamilyFiles);
            WriteBoolean(downloadFamilyFiles, DownloadFamilyFiles);
        }

        /// <summary>
        /// Reads all default values from the registry
        /// </summary>
        private void ReadDefaultValuesFromRegistry()
        {
            // Reads the same ten keys that SaveValuesToRegistry writes; the read order has no
            // effect because the properties are plain auto-properties.
            DeleteExistingImagesInDb = ReadBoolean(overwriteImagesKey);
            GenerateNew3DView = ReadBoolean(generateNew3DViewKey);
            UploadExisting3DViews = ReadBoolean(uploadExisting3DViewsKey);
            UploadExisting2DViews = ReadBoolean(uploadExisting2DViewsKey);
            UploadExistingElevationViews = ReadBoolean(uploadExistingElevationViewsKey);
            AddImage = ReadBoolean(addImageKey);
            ImportOccurrences = ReadBoolean(importOccurrencesKey);
            DeleteNotLinkedOccurrences = ReadBoolean(deleteNotLinkedOccurrencesKey);
            UploadFamilyFiles = ReadBoolean(uploadFamilyFiles);
            DownloadFamilyFiles = ReadBoolean(downloadFamilyFiles);
        }
    }
}
