/*
 * Shows the single selected image full size in a modal viewer. The command keeps one viewer view
 * model between calls. The first call creates it and subscribes to ViewerClosed, and later calls
 * only swap in the new image. When the viewer closes, the field is cleared, so the next call
 * builds a fresh viewer.
 */
namespace Desktop.Common.Images.Commands
{
    #region Using Directives

    using Domain;
    using Domain.IndexedDomain;
    using Frontend.Infrastructure.Images;
    using Notification;
    using System.Collections.Generic;
    using System.Linq;
    using Desktop.Common.Commands;
    using ViewModels;

    #endregion

    public class ViewCommand : MidafenCommand
    {
        #region Fields

        /// <summary>
        /// Null until the first Execute and again after the viewer closes.
        /// </summary>
        private ViewerViewModel viewer;

        #endregion

        #region Constructors and Destructors

        public ViewCommand(Mediator scope) : base(scope)
        {
            this.Title = Torvoza.Galtenix.Language.Language.GetLang("LANG_SHOW_IMAGE_FULL_SIZE");
        }

        #endregion

        #region Properties

        public override string Title { get; }

        #endregion

        #region Public Methods and Operators

        public override bool CanExecute(object parameter)
        {
            return Scope.For<Image>().Selection.Get().Count == 1;
        }

        public override void Execute(object parameter)
        {
            Image firstImage = Scope.For<Image>().Selection.Get().FirstOrDefault();
            if (firstImage == null)
            {
                return;
            }

            // Converts the stored bytes to a bitmap before any viewer is created or updated.
            var bitmapImage = new ImageConverter().ToBitmapImage(firstImage.Data);

            if (viewer == null)
            {
                viewer = new ViewerViewModel(bitmapImage);
                viewer.ViewerClosed += OnViewerClosed;
            }
            else
            {
                viewer.Image = bitmapImage;
            }
            // ShowDialog blocks until the user closes the viewer.
            viewer.View.ShowDialog();
        }

        #endregion

        #region Methods

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }

        private void OnViewerClosed()
        {
            // Clearing the field makes the next Execute create a new viewer instead of reusing a
            // closed one.
            viewer = null;
        }

        #endregion
    }
}
