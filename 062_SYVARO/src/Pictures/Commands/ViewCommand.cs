/*
 * Shows the first selected picture full size in a modal viewer dialog. A single viewer is kept
 * between runs and given the new image. Its ViewerClosed event clears it, so the next run builds a
 * fresh viewer.
 */
using Torvoza.Galtenix.Language;
using System.Linq;
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using SYVARO.Pictures.Models;
using SYVARO.Pictures.ViewModels;
using SYVARO.Pictures.Views;

namespace SYVARO.Pictures.Commands {

    public class ViewCommand : MidafenCommand {

        /// <summary>
        /// Null until the first run and again after the viewer reports that it closed.
        /// </summary>
        private ViewerViewModel viewer;

        public ViewCommand(Mediator scope) : base(scope) {
            Title = Language.GetLang("LANG_SHOW_IMAGE_FULL_SIZE");
        }

        public override string Title { get; }

        public override bool CanExecute(object parameter) {
            return Scope.For<PictureInfo>().Selection.Get().Any();
        }

        public override void Execute(object parameter) {
            var pictureInfo = Scope.For<PictureInfo>().Selection.Get().FirstOrDefault();
            if (pictureInfo == null)
                return;

            if (viewer == null) {
                viewer = new ViewerViewModel(new ViewerView(), pictureInfo.Picture.Image);
                viewer.ViewerClosed += OnViewerClosed;
            }
            else {
                viewer.Image = pictureInfo.Picture.Image;
            }

            // ShowDialog is modal, so Execute returns only after the viewer closes.
            viewer.View.ShowDialog();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() {
            return new List<IStaticPermissionCheck>();
        }

        private void OnViewerClosed() {
            // Dropping the reference makes the next Execute build a new viewer rather than reuse a
            // closed one.
            viewer = null;
        }
    }
}
