/*
 * Moves the single selected, editable image one place earlier among its entity's images. It
 * reloads that entity's image list and walks backward past read-only images to the previous
 * editable one. It then swaps the stored positions of the two images. The swap runs through the
 * Image edit pipeline with both images, so views showing either one are refreshed.
 */
using System.Linq;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;
using Domain.Services.Images;
using Desktop.Common.Commands;
using Desktop.Common.Images.Services;
using Domain;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.Extensions;
using System.Collections.Generic;
using Languages;

namespace Desktop.Common.Images.Commands
{
    public class MoveUpImageCommand : ImageCommandBase
    {
        private readonly ISqlExecuter sqlExecuter;

        public MoveUpImageCommand(Mediator scope, IUserPermission userPermission, ISqlExecuter sqlExecuter,
            IImageUploadServiceResolver imageServiceResolver, IUserPreferenceService userPreferenceService, IDbItemBuilderFactory dbItemMapperBuilderFactory) :
            base(scope, imageServiceResolver, dbItemMapperBuilderFactory, userPreferenceService, userPermission)
        {
            this.sqlExecuter = sqlExecuter;
            Title = Language.GetLang("LANG_UP");
            this.RefreshCanExecuteWhenSelectionChange<Image>();
            // Also re-evaluated when an Image item changes, since a swap or a read-only change
            // alters the result.
            this.RefreshCanExecuteWhenItemChange<Image>();
        }

        public override string Title { get; }

        protected override bool CanExecuteCore(object parameter)
        {
            var images = Scope.For<Image>().Selection.Get();
            // Exactly one image must be selected, it must be editable, and the focused selection
            // must be manipulable.
            if (images.Count != 1)
                return false;
            if (images.First().IsReadOnly)
                return false;
            if (!CanManipulateImageForSelectionOfFocusedEntityType())
                return false;
            return true;
        }

        protected override void ExecuteCore(object parameter)
        {
            var selectedImage = Scope.For<Image>().Selection.Get().FirstOrDefault();
            if (selectedImage == null || selectedImage.IsReadOnly)
                return;

            var imageService = GetImageServiceForGivenEntityType(selectedImage.GetType());
            // The list is reloaded so the previous image is found in the current stored order. The
            // read-only argument is always true at this point.
            var imagesForCurrentEntity = imageService.GetImagesMetadataById(selectedImage.EntityId, sqlExecuter, !selectedImage.IsReadOnly).AsList();
            // A missing image gives -1, which makes the search below return null, so nothing is
            // swapped.
            var selectedImageIndex = imagesForCurrentEntity.IndexOf(selectedImage);
            var toSwapWithImage = FindHigherImageToSwapWith(selectedImageIndex, imagesForCurrentEntity);
            if (toSwapWithImage == null)
                return;

            Scope.For<Image>().Edit.ExecuteMany(new[] {selectedImage, toSwapWithImage},
                _ => imageService.SwapPositions(selectedImage, toSwapWithImage, sqlExecuter));
        }

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
        
        /// <summary>
        /// Walks backward to the nearest editable image. Example: for [A, B read-only, C selected],
        /// index 2 steps to B, which is skipped, then to A, which is returned. An index of 0 or -1
        /// skips the loop and returns null.
        /// </summary>
        private Image FindHigherImageToSwapWith(int selectedImageIndex, IList<Image> imagesForCurrentEntity)
        {
            while (selectedImageIndex > 0 && selectedImageIndex < imagesForCurrentEntity.Count)
            {
                var toMove = imagesForCurrentEntity[--selectedImageIndex];
                if (!toMove.IsReadOnly)
                    return toMove;
            }

            return null;
        }
    }
}
