/*
 * Holds the article sync flags, loading each one from its own registry key when an instance is
 * constructed and writing all of them back through SaveValuesToRegistry. Eleven boolean properties
 * map one-to-one onto eleven keys. GetViewTypes turns the three upload-existing-view flags into
 * the Revit view types to collect.
 */
using Autodesk.Revit.DB;
using Desktop.Common.Registry;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Revit.ArticleSync
{
    public class SyncOptions
    {
        #region Properties

        public bool AddImage { get; set; }
        public bool DeleteExistingImagesInDb { get; set; }
        public bool GenerateNew3DView { get; set; }
        public bool UploadExisting2DViews { get; set; }
        public bool UploadExisting3DViews { get; set; }
        public bool UploadExistingElevationViews { get; set; }
        public bool ImportOccurrences { get; set; }
        public bool DeleteNotLinkedOccurrences { get; set; }
        public bool UploadFamilyFiles { get; set; }
        public bool DownloadFamilyFiles { get; set; }
        public bool SyncSubs { get; set; }

        #endregion

        /// <summary>
        /// Field initializers run before the constructor body, so the key fields below are already
        /// assigned when ReadDefaultValuesFromRegistry reads them. Every new instance therefore
        /// starts from the last saved values.
        /// </summary>
        public SyncOptions()
        {
            ReadDefaultValuesFromRegistry();
        }
        private readonly Registry.Key generateNew3DViewKey = Registry.Key.ArticleSyncGenerateNew3DImages;
        /// <summary>
        /// Pairs with DeleteExistingImagesInDb, even though the key field is named after
        /// overwriting.
        /// </summary>
        private readonly Registry.Key overwriteImagesKey = Registry.Key.ArticleSyncDeleteExistingImages;
        private readonly Registry.Key uploadExisting3DViewsKey = Registry.Key.ArticleSyncUploadExisting3DViews;
        private readonly Registry.Key uploadExisting2DViewsKey = Registry.Key.ArticleSyncUploadExisting2DViews;
        private readonly Registry.Key uploadExistingElevationViewsKey = Registry.Key.ArticleSyncUploadExistingElevationViews;
        private readonly Registry.Key addImageKey = Registry.Key.ArticleSyncAddImage;
        private readonly Registry.Key importOccurrencesKey = Registry.Key.ArticleSyncImportOccurrences;
        private readonly Registry.Key deleteNotLinkedOccurrencesKey = Registry.Key.ArticleSyncDeleteNotLinkedOccurrences;
        /// <summary>
        /// Unlike the other key fields, these three share the names of the properties they store,
        /// apart from the capital letter.
        /// </summary>
        private readonly Registry.Key uploadFamilyFiles = Registry.Key.ArticleSyncUploadFamilyFiles;
        private readonly Registry.Key downloadFamilyFiles = Registry.Key.ArticleSyncDownloadFamilyFiles;
        private readonly Registry.Key syncSubs = Registry.Key.ArticleSyncSyncSubs;

        /// <summary>
        /// Returns a new list on each call, never null, and empty when all three flags are off. The
        /// order follows the checks below; for example, with 2D and elevation on and 3D off, the
        /// result is FloorPlan, Elevation.
        /// </summary>
        public IEnumerable<ViewType> GetViewTypes()
        {
            var viewTypes = new List<ViewType>();
            // The 2D flag maps only to floor plans; no other plan-like view types are added.
            if (UploadExisting2DViews)
            {
                viewTypes.Add(ViewType.FloorPlan);
            }

            if (UploadExisting3DViews)
            {
                viewTypes.Add(ViewType.ThreeD);
            }

            if (UploadExistingElevationViews)
            {
                viewTypes.Add(ViewType.Elevation);
            }

            return viewTypes;
        }

        /// <summary>
        /// Writes all eleven properties, including flags the dialog may have cleared. The view
        /// model calls this only after it has copied its own values into this object.
        /// </summary>
        public void SaveValuesToRegistry()
        {
            Registry.WriteBoolean(generateNew3DViewKey, GenerateNew3DView);
            Registry.WriteBoolean(overwriteImagesKey, DeleteExistingImagesInDb);
            Registry.WriteBoolean(uploadExisting3DViewsKey, UploadExisting3DViews);
            Registry.WriteBoolean(uploadExisting2DViewsKey, UploadExisting2DViews);
            Registry.WriteBoolean(uploadExistingElevationViewsKey, UploadExistingElevationViews);
            Registry.WriteBoolean(addImageKey, AddImage);
            Registry.WriteBoolean(importOccurrencesKey, ImportOccurrences);
            Registry.WriteBoolean(deleteNotLinkedOccurrencesKey, DeleteNotLinkedOccurrences);
            Registry.WriteBoolean(uploadFamilyFiles, UploadFamilyFiles);
            Registry.WriteBoolean(downloadFamilyFiles, DownloadFamilyFiles);
            Registry.WriteBoolean(syncSubs, SyncSubs);
        }

        /// <summary>
        /// Private and called only from the constructor, so reading the registry again needs a new
        /// instance.
        /// </summary>
        private void ReadDefaultValuesFromRegistry()
        {
            DeleteExistingImagesInDb = Registry.ReadBoolean(overwriteImagesKey);
            GenerateNew3DView = Registry.ReadBoolean(generateNew3DViewKey);
            UploadExisting3DViews = Registry.ReadBoolean(uploadExisting3DViewsKey);
            UploadExisting2DViews = Registry.ReadBoolean(uploadExisting2DViewsKey);
            UploadExistingElevationViews = Registry.ReadBoolean(uploadExistingElevationViewsKey);
            AddImage = Registry.ReadBoolean(addImageKey);
            ImportOccurrences = Registry.ReadBoolean(importOccurrencesKey);
            DeleteNotLinkedOccurrences = Registry.ReadBoolean(deleteNotLinkedOccurrencesKey);
            UploadFamilyFiles = Registry.ReadBoolean(uploadFamilyFiles);
            DownloadFamilyFiles = Registry.ReadBoolean(downloadFamilyFiles);
            SyncSubs = Registry.ReadBoolean(syncSubs);
        }
    }
}
