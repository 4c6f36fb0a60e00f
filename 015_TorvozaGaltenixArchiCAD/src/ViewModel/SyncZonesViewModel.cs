/*
 * Configures the shared sync dialog base for ArchiCAD zones against galteNix rooms. Overrides
 * supply the titles, labels, default attributes, zone filters, a sync manager and registry keys
 * carrying an "archicad-addon-" prefix. Write access follows the current user's room rights, and
 * the room attribute configuration builders are created from the current project on first use and
 * then cached. The image hooks render a zone thumbnail sized from the user's export-size
 * preference and convert it to bytes. The bytes are uploaded to the room through the room image
 * service, which also deletes a room's existing images.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Desktop.Common.AttributeConfiguration;
using Desktop.Common.ChangeList;
using Desktop.Common.Images.Services;
using Desktop.Common.Sync;
using Domain;
using Domain.Services.Images;
using Frontend.Infrastructure;
using Infrastructure.Preferences;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;
using Integration.Desktop;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ORM;
using AttributeDefinition = Infrastructure.ORM.Attribute.AttributeDefinition;
using ProjectBase = Torvoza.Galtenix.Classes.ProjectBase;
using IAttributeConfigurationEditViewModelFactory = Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory;

namespace Torvoza.Galtenix.ArchiCAD.ViewModel {
    /// <summary>
    /// Binds ArchiCAD zones to galteNix rooms for the shared sync dialog; one zone maps to at most
    /// one room because one-to-many sync is disabled below.
    /// </summary>
    public sealed class SyncZonesViewModel : SyncViewModelBase<AcZoneItem, Room> {
        private readonly ICanGenerateThumbnailForRoom roomThumbnailGenerator;
        private readonly ICanGetThumbnailSizeForRoom thumbnailSizeCalculator;
        private readonly IImageUploadServiceResolver imageServiceResolver;
        private readonly ISqlExecuter sqlExecuter;
        private readonly IDbItemBuilderFactory dbItemBuilderFactory;
        /// <summary>
        /// Lazy, so the preference service is resolved only when a zone image is first imported.
        /// </summary>
        private readonly Lazy<IUserPreferenceService> userPreferences;
        /// <summary>
        /// Null until first read, then cached: they stay bound to the project that was current at
        /// first access.
        /// </summary>
        private IAttributeConfigurationBuilderRead roomConfigBuilderRead;
        private IAttributeConfigurationBuilderWrite roomConfigBuilderWrite;
        public SyncZonesViewModel(
            IAttributeConfigurationExtended currentConfig,
            IExternalAttributeManager attributeManager,
            IModelMethodsProvider<AcZoneItem> callbackHandler,
            ISyncFilterResultViewModelFactoryT<AcZoneItem, Room> syncResultViewModelFactory,
            Lazy<IAttributeConfigurationEditViewModelFactory> configurationEditorViewModelFactory,
            ICanGenerateThumbnailForRoom roomThumbnailGenerator,
            ICanGetThumbnailSizeForRoom thumbnailSizeCalculator,
            IImageUploadServiceResolver imageServiceResolver,
            ISqlExecuter sqlExecuter,
            IDbItemBuilderFactory dbItemBuilderFactory,
            ChangeListUtil changeListUtil,
            Lazy<IUserPreferenceService> userPreferences
            ) : base(currentConfig, attributeManager, callbackHandler, syncResultViewModelFactory, configurationEditorViewModelFactory, changeListUtil) {
            this.roomThumbnailGenerator = roomThumbnailGenerator;
            this.thumbnailSizeCalculator = thumbnailSizeCalculator;
            this.imageServiceResolver = imageServiceResolver;
            this.sqlExecuter = sqlExecuter;
            this.dbItemBuilderFactory = dbItemBuilderFactory;
            this.userPreferences = userPreferences;
        }
        public override string Title => "Synchronize zones";
        public override bool EnableUpdateGaltenixItems => true;
        /// <summary>
        /// Only an exact Write permission enables writing; every other room permission level yields
        /// false.
        /// </summary>
        public override bool UserHasWriteAccess => ProjectBase.CurrentInstance.CurrentUser.RoomRights == PermissionLevel.Write;
        public override bool UserCanChangeConfiguration => true;
        public override string FilterLayoutName => "RoomToAcZone";
        public override string LabelUpdateGaltenixItems => "Update galteNix rooms with zone properties";
        public override string LabelUpdateExternalItems => "Update ArchiCAD zone properties from galteNix";
        public override string LabelNotLinkedGaltenixItems => "Not linked rooms in galteNix (unable to updated): ";
        public override string LabelNotLinkedExternalItems => "Not linked zones in ArchiCAD (will not be updated): ";
        /// <summary>
        /// Before matching has run, SyncMatchResult is null and the label is empty; with 3
        /// duplicate zones it ends in ": 3".
        /// </summary>
        public override string LabelExternalWarningMessage => SyncMatchResult != null ? "Warning: Zones with duplicate ID/KEY in ArchiCAD (unable to update): " + SyncMatchResult.DuplicateExternalApplication.Count : string.Empty;
        public override string LabelGaltenixWarningMessage => SyncMatchResult != null ? "Warning: Rooms with duplicate ID/KEY in galteNix (unable to update): " + SyncMatchResult.DuplicateGaltenix.Count : string.Empty;
        /// <summary>
        /// The warning is shown only when at least one duplicate exists, so a zero count stays
        /// collapsed even after matching.
        /// </summary>
        public override System.Windows.Visibility VisibilityExternalWarning => SyncMatchResult != null && SyncMatchResult.DuplicateExternalApplication.Count > 0 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        public override System.Windows.Visibility VisibilityGaltenixWarning => SyncMatchResult != null && SyncMatchResult.DuplicateGaltenix.Count > 0 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        public override bool IsFilterResultWindowEnabled => true;
        /// <summary>
        /// Builds a new mapper on every read and returns the string ids of the room function
        /// number, number and full name, in that order.
        /// </summary>
        public override IList<string> DefaultDbItemAttributes {
            get {
                var roomMapper = new RoomMapper();
                return new[] {
                        roomMapper.GetProperty(r => r.RoomFunctionNumber).StringId,
                        roomMapper.GetProperty(r => r.Number).StringId,
                        roomMapper.GetProperty(r => r.FullName).StringId,
                    };
            }
        }
        /// <summary>
        /// Default zone-side attributes, given as ArchiCAD zone property names.
        /// </summary>
        public override IList<string> DefaultExternalItemAttributes => new[] { "ROOM_NUMBER", "ROOM_NAME" };
        /// <summary>
        /// Created from ProjectBase.CurrentInstance on the first read of this property.
        /// </summary>
        protected override IAttributeConfigurationBuilderRead ConfigurationBuilderRead =>
            roomConfigBuilderRead ?? (roomConfigBuilderRead = RoomAttributeConfigurationBuilder.GetBuilderRead(ProjectBase.CurrentInstance));
        protected override IAttributeConfigurationBuilderWrite ConfigurationBuilderWrite =>
            roomConfigBuilderWrite ?? (roomConfigBuilderWrite = RoomAttributeConfigurationBuilder.GetBuilderWrite(ProjectBase.CurrentInstance));
        protected override DbItemBuilder<Room> DbItemBuilder => ProjectBase.CurrentInstance.RoomBuilder;
        /// <summary>
        /// A new definition manager is returned on every access, so no state carries over between
        /// calls.
        /// </summary>
        protected override IConfigurationAttributeDefinitionManager ConfigurationAttributeManager => new RoomConfigurationAttributeDefinitionManager();
        /// <summary>
        /// All five registry keys share this prefix, so the dialog stores its settings under names
        /// distinct from the unprefixed keys.
        /// </summary>
        protected override Desktop.Common.Registry.Registry.IKey RegKeyDbItemFilterAttribute => Desktop.Common.Registry.Registry.Key.GaltenixRoomFilterField.WithPrefix("archicad-addon-");
        protected override Desktop.Common.Registry.Registry.IKey RegKeyDbItemFilterValue => Desktop.Common.Registry.Registry.Key.GaltenixRoomFilter.WithPrefix("archicad-addon-");
        protected override Desktop.Common.Registry.Registry.IKey RegKeyExternalItemFilter => Desktop.Common.Registry.Registry.Key.ModelRoomFilter.WithPrefix("archicad-addon-");
        protected override Desktop.Common.Registry.Registry.IKey RegKeyUpdateGaltenixItems => Desktop.Common.Registry.Registry.Key.UpdateRoom.WithPrefix("archicad-addon-");
        protected override Desktop.Common.Registry.Registry.IKey RegKeyClearOnlyInGaltenix => Desktop.Common.Registry.Registry.Key.ClearGaltenixRooms.WithPrefix("archicad-addon-");
        protected override string GaltenixElementName => nameof(Room);
        protected override string ConfigEditorTitle => "Room <-> Zone configuration";
        protected override string ExternalElementName => "zone";
        protected override string ProgressTextExtractDbItems => "Getting rooms from galteNix...";
        protected override string ProgressTextExtractModelItems => "Getting zones from ArchiCAD...";
        protected override string ProgressTextSynchronizing => "Updating zones/rooms...";
        protected override bool IsOneToManySyncAllowed => false;
        /// <summary>
        /// Renders the zone thumbnail, then uploads it as a new room image; the Image returned by
        /// the upload is discarded.
        /// </summary>
        protected override void ImportZoneImageToRoom(AbstractRoom room, string zoneId) {
            var imageSource = GetZoneImage(zoneId);
            UploadImageToRoom(room, imageSource);
        }
        /// <summary>
        /// Deletes every image of this one room by its Id; a failed delete only shows a message box
        /// and does not throw, so the caller carries on.
        /// </summary>
        protected override void DeleteRoomImages(AbstractRoom room) {
            var imageService = imageServiceResolver.GetServiceFor<Room>(dbItemBuilderFactory);
            if (!imageService.DeleteAllImages(new[] { room.Id }, sqlExecuter)) {
                System.Windows.MessageBox.Show("Could not delete existing images");
            }
        }
        /// <summary>
        /// Uses the legacy room property mapper's basic search columns, copied into a list so the
        /// result does not depend on later enumeration.
        /// </summary>
        protected override IEnumerable<DbAttributeDefinition> GetSearchableAttributes() {
            var searchColumnBuilder = new ItemPropertyMapperSearchColumnBuilder(LegacyItemPropertyMapperFactory.Instance.Get<Room>());
            return searchColumnBuilder.GetBasicSearchAttributeDefinition().ToList();
        }
        /// <summary>
        /// The three zone scopes offered in the dialog, in display order: the whole project, the
        /// current floor and the current selection.
        /// </summary>
        protected override IEnumerable<ModelItemFilter> GetAllExternalItemFilters() {
            return new[] {
                new ModelItemFilter(GetZoneOption.AllInProject, "All zones in the model"),
                new ModelItemFilter(GetZoneOption.CurrentFloor, "Zones on current floor"),
                new ModelItemFilter(GetZoneOption.Selected, "Selected zones")
            };
        }
        /// <summary>
        /// A new ArchiCAD sync manager is built for each call from the configuration passed in.
        /// </summary>
        protected override Integration.Desktop.SyncManagerBase<AcZoneItem, Room> GetSyncManager(IAttributeConfigurationExtended config) => new ACSyncManager<AcZoneItem, Room>(config);
        private ImageSource GetZoneImage(string zoneId) {
            // Reads the export size preference with 1080 as the default, so with nothing stored a
            // 1080-pixel size is passed to the size calculator; a stored value Convert cannot
            // parse as an integer throws here.
            var pixelExportSize = System.Convert.ToInt32(userPreferences.Value.GetPreference(Desktop.Common.Registry.Registry.Key.ExportImageSize.RegistryKey, 1080));
            var size = thumbnailSizeCalculator.GetThumbnailSizeForRoom(zoneId, pixelExportSize);
            return roomThumbnailGenerator.GenerateThumbnailForRoom(zoneId, size);
        }
        /// <summary>
        /// The generic converter is tried first; when it cannot produce bytes, the source is cast
        /// to BitmapSource and PNG-encoded. That cast throws for any ImageSource that is not a
        /// bitmap, and the "as" cast yields null if the converter returns some other type.
        /// </summary>
        private byte[] ConvertImageSourceToBytes(ImageSource imageSource) {
            var converter = new ImageSourceConverter();
            if (converter.CanConvertTo(typeof(byte[]))) {
                return converter.ConvertTo(imageSource, typeof(byte[])) as byte[];
            }

            var bitmapSource = (BitmapSource)imageSource;
            return ConvertBitmapSourceToByteArray(bitmapSource);
        }
        private byte[] ConvertBitmapSourceToByteArray(BitmapSource bitmapSource) {
            // Don't use JPEG (compress artifacts)
            var encoder = new PngBitmapEncoder();
            try {
                using (var ms = new System.IO.MemoryStream()) {
                    // The bitmap is added as the encoder's single frame before Save writes the PNG
                    // into the memory stream.
                    encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
                    encoder.Save(ms);

                    return ms.ToArray();
                }
            } catch (System.IO.IOException) {
                System.Windows.MessageBox.Show("Cannot convert Archicad room images to galteNix");
                throw;
            }
        }
        /// <summary>
        /// Converts the rendered image to bytes first, so a conversion failure stops the upload
        /// before the image service is called.
        /// </summary>
        private Image UploadImageToRoom(AbstractRoom room, ImageSource imageSource) {
            var srcImage = ConvertImageSourceToBytes(imageSource);

            var uploadService = imageServiceResolver.GetServiceFor<Room>(dbItemBuilderFactory);
            return uploadService.UploadNewImageRaw(srcImage, room, sqlExecuter);
        }
    }
}
