/*
 * Shows one Domain.Image inside the image pane. SetSelected records the image and fetches its
 * bytes in the background when they are missing. On completion, UiRefreshAction checks that the
 * image is still current, publishes it as the scope's Image selection, and calls Refresh, which
 * turns the bytes into an ImageSource. Status and ErrorText are derived from CurrentImage and the
 * latest converter, and Refresh notifies all three bound properties.
 */
using System;
using System.Windows.Media;
using Desktop.Common.Images.Services;
using Desktop.Common.Images.Views;
using Domain.Services.Images;
using Frontend.Infrastructure.Images;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Icons;
using Frontend.WPF.Multithreading;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Languages;

namespace Desktop.Common.Images.ViewModels
{
    public class EmbeddedImageViewerViewModel : ViewModelBase<EmbeddedImageViewerView>
    {
        private readonly IAsyncHelper asyncHelper;
        private readonly ISqlExecuter sqlExecuter;
        private readonly Mediator scope;
        private readonly IDbItemBuilderFactory dbItemMapperBuilderFactory;
        /// <summary>
        /// Replaced on every SetSelected, so HasError and Exception describe the conversion for the
        /// current image only.
        /// </summary>
        private ImageConverter converter;

        public EmbeddedImageViewerViewModel(EmbeddedImageViewerView view, Mediator scope, IAsyncHelper asyncHelper, ISqlExecuter sqlExecuter, IDbItemBuilderFactory dbItemMapperBuilderFactory)
            : base(view)
        {
            this.asyncHelper = asyncHelper;
            this.sqlExecuter = sqlExecuter;
            this.scope = scope;
            this.dbItemMapperBuilderFactory = dbItemMapperBuilderFactory;
        }

        /// <summary>
        /// Reads as the localized date label, then date and time, then the localized user label and
        /// the creator's full name; empty when nothing is selected.
        /// </summary>
        public string Status => CurrentImage == null
            ? string.Empty
            : "{3}: {0}, {1} - {4}: {2}".FormatWith(CurrentImage.Created.ToShortDateString(),
                CurrentImage.Created.ToShortTimeString(), CurrentImage.CreatedBy.FullName, Language.GetLang("LANG_DATE"), Language.GetLang("LANG_USER"));

        public Domain.Image CurrentImage
        {
            get;
            private set;
        }

        public string ErrorText
        {
            get
            {
                // A null CurrentImage short-circuits here, so the converter is not read before the
                // first selection, and no message is shown while the bytes are still unloaded.
                if (CurrentImage?.Data == null || !converter.HasError)
                    return null;

                var text = Language.GetLang("LANG_COULD_NOT_OPEN_IMAGE_BECAUSE_OF_INVALID_DATA");
                if (converter.Exception != null)
                    text += Environment.NewLine + converter.Exception.Message;
                
                return text;
            }
        }

        public ImageSource Image { get; private set; }

        public void SetSelected(Domain.Image image)
        {
            CurrentImage = image;
            asyncHelper.Async(View, () => GetImage(image), () => UiRefreshAction(image));
            converter = new ImageConverter();
        }

        private void UiRefreshAction(Domain.Image image)
        {
            // Discards a completion for an image the user has already moved away from, so a slow
            // load cannot overwrite the newer selection.
            if (!ReferenceEquals(image, CurrentImage))
                return;
            scope.For<Domain.Image>().Selection.Set(image);
            Refresh();
        }

        private void GetImage(Domain.Image image)
        {
            if (image == null)
            {
                Image = null;
                return;
            }

            if (image.Data == null)
            {
                // The bytes are stored on the image object itself, so selecting it again later
                // skips this query.
                image.Data = ImageServiceResolver.Instance.GetServiceFor(image.GetType(), dbItemMapperBuilderFactory).SelectImageData(image.Id, sqlExecuter);
            }

        }

        private void Refresh()
        {
            if (CurrentImage?.Data != null)
            {
                var image = converter.ToBitmapImage(CurrentImage.Data);
                // A failed conversion returns null and a generic file icon is shown instead;
                // ErrorText then explains the failure.
                Image = image ?? IconManager.GetImage("common", "FileImageIcon");
            }

            Notify(() => Image);
            Notify(() => Status);
            Notify(() => ErrorText);
        }
    }
}
