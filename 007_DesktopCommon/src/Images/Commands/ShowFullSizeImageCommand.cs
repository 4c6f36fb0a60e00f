/*
 * Shows the single selected image in a modal full-size viewer. The viewer's view model is kept
 * between runs, and only its image is replaced. The view model's ViewerClosed event clears the
 * cached instance so the next run builds a new one.
 */
using System.Linq;
using Frontend.Infrastructure.Images;
using Frontend.Infrastructure.Notification;
using Desktop.Common.Commands;
using Desktop.Common.Images.ViewModels;
using Domain;
using Languages;

namespace Desktop.Common.Images.Commands
{
    public class ShowFullSizeImageCommand : DesktopCommand
    {
        /// <summary>
        /// Null until the first run and again after the viewer reports it was closed.
        /// </summary>
        private FullSizeImageViewerViewModel fullSizeImageViewer;

        public ShowFullSizeImageCommand(Mediator scope) : base(scope)
        {
            Title = Language.GetLang("LANG_SHOW_IMAGE_FULL_SIZE");
            this.RefreshCanExecuteWhenSelectionChange<Image>();
        }

        public override string Title { get; }

        protected override bool CanExecuteCore(object parameter)
        {
            return Scope.For<Image>().Selection.Get().Count == 1;
        }

        protected override void ExecuteCore(object parameter)
        {
            var selectedImage = Scope.For<Image>().Selection.Get().FirstOrDefault();
            if (selectedImage == null)
                return;
            var image = new ImageConverter().ToBitmapImage(selectedImage.Data);
            // The ViewerClosed handler is attached only when a new view model is created, so it is
            // never attached twice to the same instance.
            if (fullSizeImageViewer == null)
            {
                fullSizeImageViewer = new FullSizeImageViewerViewModel(image);
                fullSizeImageViewer.ViewerClosed += OnViewerClosed;
            }
            else
            {
                fullSizeImageViewer.Image = image;
            }
            // Blocks until the dialog is closed.
            fullSizeImageViewer.View.ShowDialog();
        }

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }

        private void OnViewerClosed()
        {
            // Dropping the reference makes the next run create and subscribe a fresh view model.
            fullSizeImageViewer = null;
        }
    }
}
