/*
 * Backs the single-picture view, showing the selected picture's image, a date and user status line
 * and an error message for bad data. SetSelected records the picture and starts an asynchronous
 * job that loads its bytes when they are missing. The completion step discards stale results,
 * publishes the picture as the Mediator's picture selection and raises change notifications.
 * CurrentPicture is shared by the load and completion steps, which is why completion compares it
 * by reference.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Media;
using Frontend.WPF.Multithreading;
using Frontend.WPF.View;
using Frontend.WPF.ViewModel;
using SYVARO.Pictures.Models;
using SYVARO.Pictures.Services;
using SYVARO.Pictures.Views;
using Desktop.Common.Notification;
using Frontend.WPF.Icons;
using Infrastructure.Extensions;

namespace SYVARO.Pictures.ViewModels
{
    public class PictureViewModel : ViewModelBase<PictureView>
    {
        private readonly IAsyncHelper asyncHelper;
        private readonly Mediator scope;

        public PictureViewModel(PictureView view, IAsyncHelper asyncHelper, Mediator scope)
            : base(view)
        {
            this.asyncHelper = asyncHelper;
            this.scope = scope;
        }

        public string Status
        {
            // Placeholders {3} and {4} take the localized date and user labels, giving "label:
            // short date, short time - label: Fullname"; the result is empty when nothing is
            // selected.
            get { return CurrentPicture == null ? string.Empty : "{3}: {0}, {1} - {4}: {2}"
                .FormatWith(CurrentPicture.Time.ToShortDateString(), CurrentPicture.Time.ToShortTimeString(), CurrentPicture.Fullname, Torvoza.Galtenix.Language.Language.GetLang("LANG_DATE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_USER")); }
        }

        public PictureInfo CurrentPicture { get; private set; }

        public string ErrorText
        {
            get
            {
                // Null when there is no picture or its data loaded fine. Otherwise it is the
                // localized message, plus the exception message on a new line if one was recorded.
                if (CurrentPicture != null && CurrentPicture.Picture != null && CurrentPicture.Picture.HasError)
                {
                    string errorMessage = Torvoza.Galtenix.Language.Language.GetLang("LANG_COULD_NOT_OPEN_IMAGE_BECAUSE_OF_INVALID_DATA");
                    if (CurrentPicture.Picture.Exception != null)
                    {
                        errorMessage += Environment.NewLine + CurrentPicture.Picture.Exception.Message;
                    }

                    return errorMessage;
                }

                return null;
            }
        }

        public ImageSource Image { get; private set; }
        
        public void SetSelected(PictureInfo pictureInfo)
        {
            CurrentPicture = pictureInfo;
            // GetImage runs as the work step and UiRefreshAction as the completion; the completion
            // captures pictureInfo so it can detect a newer selection.
            asyncHelper.Async(View,
                GetImage,
                () => UiRefreshAction(pictureInfo));
        }

        private void UiRefreshAction(PictureInfo pictureInfo)
        {
            // A load that a later selection overtook publishes and shows nothing.
            if (!ReferenceEquals(pictureInfo, CurrentPicture))
                return;
            // The selection is published only after loading, so listeners receive a picture whose
            // data load has already been attempted.
            scope.For<PictureInfo>().Selection.Set(pictureInfo);
            Refresh();
        }

        private void GetImage()
        {
            // Clearing the selection clears Image; the completion then publishes a null selection,
            // since null equals null by reference.
            if (CurrentPicture == null)
            {
                Image = null;
                return;
            }

            // Data that is already loaded is reused, so reselecting a picture does not query
            // again.
            if (CurrentPicture.Picture == null)
            {
                new PictureDataLoader(CurrentPicture).Load();
            }
        }

        private void Refresh()
        {
            // When the load failed and Picture is still null, Image keeps its previous value.
            if (CurrentPicture != null && CurrentPicture.Picture != null)
            {
                if (CurrentPicture.Picture.Image != null)
                {
                    Image = CurrentPicture.Picture.Image;
                }
                else
                {
                    // Data without a usable Image shows a generic file icon instead.
                    Image = IconManager.GetImage("file", "FileImage60");
                }
            }

            // All three properties are notified even when Image did not change.
            Notify(() => Image);
            Notify<string>(() => Status);
            Notify(() => ErrorText);
        }
    }
}
