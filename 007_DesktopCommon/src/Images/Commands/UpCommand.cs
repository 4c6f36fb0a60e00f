/*
 * Moves the single selected image one place up in its entity's image list. CanExecute requires
 * exactly one selected, writable image and the base class's manipulation check for the focused
 * entity type. It also requires that the image is not the first writable image in the list the
 * entity-specific image service returns. Execute reloads that list and finds the image's position.
 * It then has the service move the image up and fires an Edit notification with the image and the
 * image that preceded it.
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

    public class UpCommand : ImageCommandBase
    {
        #region Fields

        /// <summary>
        /// Handed to every image service call that reads or writes image data.
        /// </summary>
        private readonly ISqlExecuter sqlExecuter;

        #endregion

        #region Constructors and Destructors

        public UpCommand(Mediator scope, IUserPermission userPermission, ISqlExecuter sqlExecuter, IImageServiceResolver imageServiceResolver) : base(scope, imageServiceResolver, userPermission)
        {
            this.sqlExecuter = sqlExecuter;
            this.Title = Torvoza.Galtenix.Language.Language.GetLang("LANG_UP");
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

            // Only writable images count as the top of the list. With A read-only and B and C
            // writable, B is the first writable image, so B cannot move up while C can.
            Image firstNonReadOnlyImage =
                GetImageServiceForGivenEntityType(firstImage.GetType())
                    .SelectImagesMetadata(firstImage.EntityId, sqlExecuter, !firstImage.IsReadOnly)
                    .FirstOrDefault(x => !x.IsReadOnly);
            // No writable image in the list means there is nothing to move.
            if (firstNonReadOnlyImage == null)
            {
                return false;
            }
            bool selectionValid = images.Any();
            bool canMoveImageUp = firstNonReadOnlyImage.Id != firstImage.Id;
            return selectionValid && canMoveImageUp;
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
            if (IndexOutOfRange(selectedImageIndex))
            {
                return;
            }

            // Read before MoveUp, so the notification names the image that was directly before the
            // selection.
            Image previousImage = imagesForCurrentEntity[selectedImageIndex - 1];

            imageService.MoveUp(selectedImage, sqlExecuter);

            Scope.For<Image>().Edit.Fire(selectedImage, previousImage);
        }

        #endregion

        #region Methods

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }

        /// <summary>
        /// Rejects positions with no predecessor. Index 0 gives -1 &lt; 0, and a not-found index of
        /// -1 gives -2 &lt; 0, so both are rejected, while index 1 passes and reads index 0.
        /// </summary>
        private static bool IndexOutOfRange(int selectedImageIndex)
        {
            return selectedImageIndex - 1 < 0;
        }

        #endregion
    }
}
