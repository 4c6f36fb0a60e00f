/*
 * Deletes the stored metadata of the single selected, editable image after the user confirms, then
 * raises the Image delete event. It relies on ImageCommandBase to check that the user may
 * manipulate images of the focused entity's selection. It also uses ImageCommandBase to pick the
 * image service by the image's runtime type.
 */
using System.Linq;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;
using Frontend.WPF.Dialogs;
using Desktop.Common.Commands;
using Desktop.Common.Images.Services;
using Domain;
using Infrastructure.Data;
using Infrastructure.ORM;
using Languages;

namespace Desktop.Common.Images.Commands
{
    public class DeleteImageCommand : ImageCommandBase
    {
        private readonly ISqlExecuter sqlExecuter;

        public DeleteImageCommand(Mediator scope, IUserPermission userPermission, ISqlExecuter sqlExecuter,
            IImageUploadServiceResolver imageServiceResolver, IUserPreferenceService userPreferenceService, IDbItemBuilderFactory dbItemMapperBuilderFactory) :
            base(scope, imageServiceResolver, dbItemMapperBuilderFactory, userPreferenceService, userPermission)
        {
            this.sqlExecuter = sqlExecuter;
            Title = Language.GetLang("LANG_DELETE");
            this.RefreshCanExecuteWhenSelectionChange<Image>();
        }

        public override string Title { get; }

        protected override bool CanExecuteCore(object parameter)
        {
            var selectedEntity = Scope.For<Image>().Selection.Get();
            // Requires exactly one image, not read-only, and a manipulable selection of the
            // focused entity type. All three must hold.
            return selectedEntity.Count == 1 && !selectedEntity[0].IsReadOnly &&
                   CanManipulateImageForSelectionOfFocusedEntityType();
        }

        protected override void ExecuteCore(object parameter)
        {
            var selectedImage = Scope.For<Image>().Selection.Get().FirstOrDefault();
            // Re-checked because the selection or its read-only state may have changed since
            // CanExecute ran.
            if (selectedImage == null || selectedImage.IsReadOnly)
                return;

            var confirmation = new WpfUtilWrapper().ConfirmDelete(Language.GetLang("LANG_CONFIRM_DELETE_IMAGE"));
            if (!confirmation)
                return;
            // The service is chosen by the image object's runtime type, not by the focused entity
            // type.
            var imageService = GetImageServiceForGivenEntityType(selectedImage.GetType());
            imageService.DeleteEntityImageMetadata(selectedImage, sqlExecuter);
            // Raised only after the database call returns, so listeners see the deletion once it
            // is stored. If the call throws, no event fires.
            Scope.For<Image>().Delete.FireAfter(selectedImage);
        }

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}
