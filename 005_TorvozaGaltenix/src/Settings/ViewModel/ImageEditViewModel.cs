/*
 * Edits one image held as raw bytes, driven by the view's edit, download, delete and full-view
 * events. A picked file is size-checked, downsized to maxHeight, trial-decoded, and only then
 * replaces ImageData. Changes to ImageData are announced only through the IsDirty setter, which
 * refreshes the bitmap, the bold/red dirty styling and HasImage. The owning detail reads ImageData
 * to persist it and then resets IsDirty to false.
 */
using System;
using System.IO;
using Frontend.Infrastructure.Images;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Languages;
using Torvoza.Galtenix.Settings.View;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    using Language = Languages.Language;
    public class ImageEditViewModel : ViewModelBase<ImageEditView>
    {
        private const int FilesizeThreshold = 52428800; // 50 MByte

        private readonly string label;

        private readonly int maxHeight;

        private readonly ImageConverter converter;

        private bool isDirty;

        /// <summary>
        /// maxHeight goes to ImageDownsizer for every newly picked file; callers that pass none get
        /// 100000.
        /// </summary>
        public ImageEditViewModel(ImageEditView view, byte[] image, string label, int maxHeight = 100000)
            : base(view)
        {
            ImageData = image;
            this.label = label;
            this.maxHeight = maxHeight;
            view.Edit += ViewEdit;
            view.Download += ViewDownload;
            view.Delete += ViewDelete;
            view.DisplayFullPicture += ViewDisplayFullPicture;
            IsDirty = false;

            converter = new ImageConverter();
        }

        /// <summary>
        /// Converted again from ImageData on every read, so it always shows the current bytes.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage Image => converter.ToBitmapImage(ImageData);

        public string HelpText => Languages.Language.GetLang(label + "_HELP_TEXT");

        /// <summary>
        /// Every setter call raises all four notifications, even when the value does not change.
        /// </summary>
        public bool IsDirty
        {
            get { return isDirty; }
            set
            {
                isDirty = value;
                Notify(() => FontWeight);
                Notify(() => BorderColor);
                Notify(() => Image);

                Notify(() => HasImage);
            }
        }

        public byte[] ImageData { get; private set; }
        
        public string FontWeight => IsDirty ? "bold" : "normal";

        public string BorderColor => IsDirty ? "Red" : "Gray";

        public string Label => Languages.Language.GetLang(label);

        public bool HasImage => ImageData != null;

        private void ViewDisplayFullPicture()
        {
            // 007's full-size image viewer (PicturePreview, held nowhere, is the same window).
            new Desktop.Common.Images.ViewModels.FullSizeImageViewerViewModel(Image).View.ShowDialog();
        }

        private void ViewDelete()
        {
            // With null data HasImage turns false, and a later save writes null into the image's
            // column.
            ImageData = null;
            IsDirty = true;
        }

        private void ViewDownload(string filename)
        {
            System.Drawing.Image.FromStream(new MemoryStream(ImageData)).Save(filename);
        }

        private void ViewEdit(string filename)
        {
            // Rejects files over the threshold before any downsizing or reading happens.
            if (new FileInfo(filename).Length > FilesizeThreshold)
            {
                Error(Languages.Language.GetLang("LANG_FILE_TOO_BIG"));
                return;
            }

            string resultFilename;
            // The downsized copy is written to a separate file, whose path comes back in
            // resultFilename.
            ImageDownsizer.DownSizeAndSave(filename, maxHeight, out resultFilename);

            var image = File.ReadAllBytes(resultFilename);
            
            // The converted bitmap is thrown away; the conversion only serves to set HasError for
            // these bytes.
            converter.ClearCache();
            converter.ToBitmapImage(image);
            if (converter.HasError)
            {
                Error(Languages.Language.GetLang("LANG_COULD_NOT_OPEN_IMAGE_BECAUSE_OF_INVALID_DATA") + Environment.NewLine + Environment.NewLine + Languages.Language.GetLang("LANG_DETAILS") + ": GetBitmap Exception: " + converter.Exception?.Message);
                return;
            }

            // Set before IsDirty, because the IsDirty setter is what tells the view that Image and
            // HasImage changed.
            ImageData = image;

            IsDirty = true;
        }
    }
}
