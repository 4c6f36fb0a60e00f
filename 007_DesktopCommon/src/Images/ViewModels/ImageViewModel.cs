/*
 * Shows one image in a preview and reports who created it and when. SetSelected stores the image,
 * starts GetImage in the background to fetch its bytes if they are missing, and on completion
 * UiRefreshAction checks the image is still current before re-selecting it in the Mediator and
 * converting it in Refresh. Status and ErrorText are computed on demand from CurrentImage and the
 * converter used for the last conversion.
 */
namespace Desktop.Common.Images.ViewModels
{
    using System;
    using System.Windows.Media;

    using Common.Images.Views;
    using Common.Notification;

    using Domain;
    using Domain.Services.Image;

    using Frontend.Infrastructure.Images;
    using Frontend.WPF.Icons;
    using Frontend.WPF.Multithreading;
    using Frontend.WPF.ViewModel;

    using Infrastructure.Data;

    using Torvoza.Galtenix.Language;

    public class ImageViewModel : ViewModelBase<ImageView>
    {
        #region Fields

        private readonly IAsyncHelper asyncHelper;

        private readonly ISqlExecuter sqlExecuter;

        private readonly Mediator scope;

        /// <summary>
        /// Replaced on every SetSelected, so HasError and Exception describe the conversion of the
        /// current image.
        /// </summary>
        private ImageConverter converter;

        #endregion

        #region Constructors and Destructors

        public ImageViewModel(ImageView view, Mediator scope, IAsyncHelper asyncHelper, ISqlExecuter sqlExecuter)
            : base(view)
        {
            this.asyncHelper = asyncHelper;
            this.sqlExecuter = sqlExecuter;
            this.scope = scope;
        }

        #endregion

        #region Public Properties

        public string Status
        {
            get
            {
                if (this.CurrentImage == null)
                {
                    return string.Empty;
                }

                // Placeholders {3} and {4} are the localized labels, so the text reads label,
                // date, time, then label and creator's full name.
                return "{3}: {0}, {1} - {4}: {2}".FormatWith(
                    this.CurrentImage.Created.ToShortDateString(),
                    this.CurrentImage.Created.ToShortTimeString(),
                    this.CurrentImage.CreatedBy.FullName,
                    Language.GetLang("LANG_DATE"),
                    Language.GetLang("LANG_USER"));
            }
        }

        public Image CurrentImage { get; private set; }

        public string ErrorText
        {
            get
            {
                // No data or a successful conversion means no error text; only a failed conversion
                // of existing data produces one.
                if (this.CurrentImage?.Data == null || this.converter.HasError == false)
                {
                    return null;
                }

                var errorMessage = Language.GetLang("LANG_COULD_NOT_OPEN_IMAGE_BECAUSE_OF_INVALID_DATA");

                if (this.converter.Exception != null)
                {
                    // The exception text is appended on its own line after the localized message.
                    errorMessage += Environment.NewLine + this.converter.Exception.Message;
                }

                return errorMessage;
            }
        }

        public ImageSource Image { get; private set; }
        #endregion

        #region Public Methods and Operators

        public void SetSelected(Image image)
        {
            this.CurrentImage = image;
            // GetImage runs as the background work and the lambda as its completion, with
            // this.View passed to the helper.
            this.asyncHelper.Async(this.View, this.GetImage, () => this.UiRefreshAction(image));
            this.converter = new ImageConverter();
        }

        private void UiRefreshAction(Image image)
        {
            // Drops completions for superseded selections: select A then B, and if A's load
            // finishes last, its refresh is skipped.
            if (!ReferenceEquals(image, this.CurrentImage))
            {
                return;
            }

            this.scope.For<Image>().Selection.Set(image);
            this.Refresh();
        }

        #endregion

        #region Methods

        private void GetImage()
        {
            if (this.CurrentImage == null)
            {
                this.Image = null;
                return;
            }

            if (this.CurrentImage.Data == null)
            {
                // Bytes are fetched once and stored on the Image itself, so reselecting it skips
                // the query.
                this.CurrentImage.Data =
                    ImageServiceResolver.Instance.GetServiceFor(this.CurrentImage.GetType()).SelectImageData(
                        this.CurrentImage.Id,
                        this.sqlExecuter);
            }
        }

        private void Refresh()
        {
            if (this.CurrentImage?.Data != null)
            {
                var image = this.converter.ToBitmapImage(this.CurrentImage.Data);
                // A conversion that returns null shows a generic file icon instead.
                this.Image = image ?? IconManager.GetImage("file", "FileImage60");
            }

            // All three bound properties are re-raised because each depends on CurrentImage or the
            // converter.
            this.Notify(() => this.Image);
            this.Notify(() => this.Status);
            this.Notify(() => this.ErrorText);
        }

        #endregion
    }
}
