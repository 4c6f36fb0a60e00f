/*
 * Moves the single selected, editable image one place later among its entity's images. It reloads
 * that entity's image list and walks forward past read-only images to the next editable one. It
 * then swaps the stored positions of the two images. The swap runs through the Image edit pipeline
 * with both images, so views showing either one are updated.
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
    public class MoveDownImageCommand : ImageCommandBase
    {
        private readonly ISqlExecuter sqlExecuter;

        public MoveDownImageCommand(Mediator scope, IUserPermission userPermission, ISqlExecuter sqlExecuter,
            IImageUploadServiceResolver imageServiceResolver, IUserPreferenceService userPreferenceService, IDbItemBuilderFactory dbItemMapperBuilderFactory) :
            base(scope, imageServiceResolver, dbItemMapperBuilderFactory, userPreferenceService, userPermission)
        {
            this.sqlExecuter = sqlExecuter;
            Title = Language.GetLang("LANG_DOWN");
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
            // The list is reloaded from the database so neighbours are found in their current
            // stored order. The read-only argument is always true here because read-only images
            // returned above.
            var imagesForCurrentEntity = imageService.GetImagesMetadataById(selectedImage.EntityId, sqlExecuter, !selectedImage.IsReadOnly).AsList();
            // IndexOf gives -1 if the selected image is not in the reloaded list. In that case the
            // search below finds nothing and no swap happens.
            var selectedImageIndex = imagesForCurrentEntity.IndexOf(selectedImage);
            var toSwapWithImage = FindLowerImageToSwapWith(selectedImageIndex, imagesForCurrentEntity);
            if (toSwapWithImage == null)
                return;

            Scope.For<Image>().Edit.ExecuteMany(new[] { selectedImage, toSwapWithImage }, 
                _ => imageService.SwapPositions(selectedImage, toSwapWithImage, sqlExecuter));
        }

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }

        /// <summary>
        /// Walks forward to the first editable image after the selected one. Example: for [A
        /// selected, B read-only, C], index 0 steps to B, which is skipped, then to C, which is
        /// returned. If the selection is last or its index is -1, the loop never runs and null is
        /// returned.
        /// </summary>
        private Image FindLowerImageToSwapWith(int selectedImageIndex, IList<Image> imagesForCurrentEntity)
        {
            while (selectedImageIndex >= 0 && selectedImageIndex < imagesForCurrentEntity.Count - 1)
            {
                var toMove = imagesForCurrentEntity[++selectedImageIndex];
                if (!toMove.IsReadOnly)
                    return toMove;
            }

            return null;
        }
    }
}
