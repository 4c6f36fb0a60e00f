/*
 * Rotates the single selected image's bytes in memory, stores the new bytes by image id, then
 * raises the Image edit event so views redraw. The command is enabled only for one editable image
 * in a manipulable focused selection. The image service is chosen by the image's runtime type.
 */
using System.Linq;
using Frontend.Infrastructure.Notification;
using Frontend.Infrastructure.Images;
using Infrastructure.Preferences;
using Domain.Services.Images;
using Desktop.Common.Commands;
using Desktop.Common.Images.Services;
using Domain;
using Domain.Services;
using Infrastructure.Data;
using Languages;

namespace Desktop.Common.Images.Commands
{
    public class RotateImageCommand : ImageCommandBase
    {
        private readonly ISqlExecuter sqlExecuter;
        public RotateImageCommand(Mediator scope, IUserPermission userPermission, ISqlExecuter sqlExecuter,
            IImageUploadServiceResolver imageServiceResolver, IUserPreferenceService userPreferenceService, DbItemBuilderFactory dbItemMapperBuilderFactory) :
            base(scope, imageServiceResolver, dbItemMapperBuilderFactory, userPreferenceService, userPermission)
        {
            this.sqlExecuter = sqlExecuter;
            Title = Language.GetLang("LANG_ROTATE");
            this.RefreshCanExecuteWhenSelectionChange<Image>();
            // Also re-evaluated on item changes so the enabled state follows changes to the
            // image's read-only flag.
            this.RefreshCanExecuteWhenItemChange<Image>();
        }

        public override string Title { get; }

        protected override bool CanExecuteCore(object parameter)
        {
            var images = Scope.For<Image>().Selection.Get();
            return images.Count == 1 && !images[0].IsReadOnly &&
                   CanManipulateImageForSelectionOfFocusedEntityType();
        }

        protected override void ExecuteCore(object parameter)
        {
            var selectedImage = Scope.For<Image>().Selection.Get().FirstOrDefault();
            // Nothing to rotate when no image is selected or it has no data.
            if (selectedImage?.Data == null)
                return;
            var imageService = GetImageServiceForGivenEntityType(selectedImage.GetType());
            // The in-memory data is replaced before the store. If UpdateImageData throws, the
            // object already holds rotated bytes and no edit event is raised.
            selectedImage.Data = ImageManipulator.Rotate(selectedImage.Data);
            imageService.UpdateImageData(selectedImage.Id, selectedImage.Data, sqlExecuter);
            Scope.For<Image>().Edit.FireAfter(selectedImage);
        }

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}
