/*
 * Holds the selected picture, its note and the current article, and uses them to drive note
 * editing and uploads for the pictures pane. Owners push state in through SetSelected, SetArticle
 * and SetPictureInfos, and each of these is followed by Refresh. A dropped file is uploaded only
 * when the article's permission allows it. The upload callback announces the new picture locally
 * and through the mediator, then makes it the global selection.
 */
using System.Collections.Generic;
using System.Windows;
using Desktop.Common.Notification;
using Domain;
using Domain.Services;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using SYVARO.Pictures.Models;
using SYVARO.Pictures.Services;
using SYVARO.Pictures.Views;

namespace SYVARO.Pictures.ViewModels
{
    public class ControlsViewModel : ViewModelBase<ControlsView>
    {
        private readonly Mediator scope;
        private PictureInfo selected;
        private Article article;
        private string note;
        private IList<PictureInfo> pictureInfos = new List<PictureInfo>();

        public WeakEvent<PictureInfo> PictureAdded = new WeakEvent<PictureInfo>();
        public WeakEvent<PictureInfo> PictureMoved = new WeakEvent<PictureInfo>();

        public ControlsViewModel(Mediator scope, ControlsView view)
            : base(view)
        {
            this.scope = scope;
        }

        public string Note
        {
            get { return note; }
            // Each assignment is saved at once through NoteSaver for the selected picture's Id,
            // and the picture's own note is then updated. A selection must exist before this
            // setter runs.
            set 
            { 
                note = value;
                new NoteSaver(selected.Id, note).Save();
                selected.SetNote(note);
            }
        }

        public Visibility HasSelectionVisibility
        {
            get 
            {
                if (!HasData)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        public bool CanEditNote { get { return HasData && !selected.Readonly; } }
        public bool CanUpload { get { return CanEdit; } }
        public bool HasData { get { return selected != null; } }
        private bool CanEdit
        {
            get
            {
                if (article == null) return false;
                // Relies on enum order: any permission value below ReadOnly allows editing and
                // uploads. With no article, nothing can be uploaded.
                return article.UserPermission < ArticleUserPermission.ReadOnly;
            }
        }

        public void SetPictureInfos(IList<PictureInfo> pictureInfos)
        {
            this.pictureInfos = pictureInfos;
            Refresh();
        }

        public void SetSelected(PictureInfo selected)
        {
            this.selected = selected;
            Refresh();
        }

        public void SetArticle(Article article)
        {
            this.article = article;
            Refresh();
        }

        public void FileDropped(byte[] file)
        {
            if (CanUpload)
                OnUpload(file);
        }

        private void OnUpload(byte[] data)
        {
            var uploader = new ImageUploader();

            // The callback fires the global Add with a one-element array. PicturesViewModel
            // handles that event and appends the picture, and setting the selection moves the
            // listening panes to it.
            uploader.UploadImage(data, article, image =>
            {
                PictureAdded.Fire(image);
                scope.For<PictureInfo>().Add.Fire(new[] { image });
                scope.For<PictureInfo>().Selection.Set(image);
            });
        }

        private void Refresh()
        {
            if (selected != null)
            {
                // Copies into the backing field instead of going through the Note setter, so a
                // refresh never saves the note again.
                note = selected.Note;
            }

            Notify(() => CanEditNote);
            Notify(() => CanUpload);
            Notify(() => HasData);
            Notify(() => HasSelectionVisibility);
            Notify(() => Note);
        }
    }
}
