/*
 * Moves the single selected image one place down in its entity's image list. CanExecute requires
 * exactly one selected, writable image and the base class's manipulation check for the focused
 * entity type. It also requires that the image is not the last writable image in the list the
 * entity-specific image service returns. Execute reloads that list and finds the image's position.
 * It then has the service move the image down and fires an Edit notification with the image and
 * the image that followed it.
 */
namespace Desktop.Common.Images.Commands
{
    #region Using Directives

    using Domain;
    using Infrastructure.Data;
    using Domain.IndexedDomain;
    using Notification;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Desktop.Common.Commands;
    using Domain.Services.Image;

    #endregion

    public class DownCommand : ImageCommandBase
    {
        #region Fields

        /// <summary>
        /// Handed to every image service call that reads or writes image data.
        /// </summary>
        private readonly ISqlExecuter sqlExecuter;

        #endregion

        #region Constructors and Destructors

        public DownCommand(Mediator scope, IUserPermission userPermission, ISqlExecuter sqlExecuter, IImageServiceResolver imageServiceResolver) : base(scope, imageServiceResolver, userPermission)
        {
            this.sqlExecuter = sqlExecuter;
            this.Title = Torvoza.Galtenix.Language.Language.GetLang("LANG_DOWN");
        }

        #endregion

        #region Properties

        public override string Title { get; }

        #endregion

        #region Public Methods and Operators

        public override bool CanExecute(object parameter)
        {
            ReadOnlyCollection<Image> images = Scope.For<Image>().Selection.Get();

            if (images.Count != 1)
            {
                return false;
            }

            Image firstImage = images.First();
            if (firstImage.IsReadOnly || !CanManipulateImageForSelectionOfFocusedEntityType())
            {
                return false;
            }

            // Only writable images count as the end of the list. With A and B writable and C
            // read-only, B is the last writable image, so B cannot move down while A can.
            Image lastImage =
                GetImageServiceForGivenEntityType(firstImage.GetType())
                    .SelectImagesMetadata(firstImage.EntityId, sqlExecuter, !firstImage.IsReadOnly)
                    .LastOrDefault(x => !x.IsReadOnly);

            // No writable image in the list means there is nothing to move.
            if (lastImage == null)
            {
                return false;
            }

            bool selectionValid = images.Any();
            bool canMoveImageDown = lastImage.Id != firstImage.Id;
            return selectionValid && canMoveImageDown;
        }

        public override void Execute(object parameter)
        {
            Image selectedImage = Scope.For<Image>().Selection.Get().FirstOrDefault();
            if (selectedImage == null || selectedImage.IsReadOnly)
            {
                return;
            }

            IImageService imageService = GetImageServiceForGivenEntityType(selectedImage.GetType());
            IList<Image> imagesForCurrentEntity =
                imageService.SelectImagesMetadata(selectedImage.EntityId, sqlExecuter, !selectedImage.IsReadOnly);

            // IndexOf returns -1 when the selected image is not found in the reloaded list.
            int selectedImageIndex = imagesForCurrentEntity.IndexOf(selectedImage);
            if (IndexOutOfRange(selectedImageIndex, imagesForCurrentEntity))
            {
                return;
            }

            // Read before MoveDown, so the notification names the image that was directly after
            // the selection.
            Image lastImage = imagesForCurrentEntity[selectedImageIndex + 1];
            imageService.MoveDown(selectedImage, sqlExecuter);
            Scope.For<Image>().Edit.Fire(selectedImage, lastImage);
        }

        #endregion

        #region Methods

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }

        /// <summary>
        /// Rejects positions with no successor. With 4 images, index 3 gives 4 &gt; 3 and is
        /// rejected, while index 2 passes and its successor is index 3.
        /// </summary>
        private static bool IndexOutOfRange(int selectedImageIndex, ICollection<Image> imagesForCurrentEntity)
        {
            return selectedImageIndex + 1 > imagesForCurrentEntity.Count - 1;
        }

        #endregion
    }
}
