/*
 * Deletes the single selected, non-read-only Image after the user confirms. The image's metadata
 * is removed through the image service matching its runtime type, using the injected SQL executer,
 * and only then is the Mediator's Image Delete event fired so listeners, such as the images pane,
 * can drop it from their lists. Enabling also requires the inherited check on the focused entity
 * type's selection.
 */
namespace Desktop.Common.Images.Commands
{
    using System.Collections.Generic;
    using System.Linq;

    using Common.Commands;
    using Common.Notification;

    using Domain;
    using Domain.Services.Image;

    using Frontend.WPF.Dialogs;

    using Infrastructure.Data;

    using Torvoza.Galtenix.Language;

    public class DeleteCommand : ImageCommandBase
    {
        /// <summary>
        /// Passed to the image service so the delete runs through the same executer as the rest of
        /// the command's callers.
        /// </summary>
        private readonly ISqlExecuter sqlExecuter;

        #region Constructors and Destructors

        public DeleteCommand(Mediator scope, IUserPermission userPermission, ISqlExecuter sqlExecuter, IImageServiceResolver imageServiceResolver)
            : base(scope, imageServiceResolver, userPermission)
        {
            this.sqlExecuter = sqlExecuter;
            this.Title = Language.GetLang("LANG_DELETE");
        }

        #endregion

        #region Public Properties

        public override string Title { get; }

        #endregion

        #region Public Methods and Operators

        public override bool CanExecute(object parameter)
        {
            var selectedPictures = this.Scope.For<Image>().Selection.Get();

            // Read-only images can't be deleted; e.g. one selected read-only image disables the
            // command.
            return selectedPictures.Count == 1 && selectedPictures[0].IsReadOnly == false
                   && this.CanManipulateImageForSelectionOfFocusedEntityType();
        }

        public override void Execute(object parameter)
        {
            var imageToRemove = this.Scope.For<Image>().Selection.Get().FirstOrDefault();

            // Rechecked here because Execute does not rely on CanExecute having been called.
            if (imageToRemove == null || imageToRemove.IsReadOnly)
            {
                return;
            }

            // Declining the prompt leaves both the database and the Mediator untouched.
            var yesOrNo = new Midafen2WpfUtilWrapper(this.Scope.Views.DialogOwner).ConfirmDelete(Language.GetLang("LANG_CONFIRM_DELETE_IMAGE"));
            if (yesOrNo == false)
            {
                return;
            }

            var imageService = this.GetImageServiceForGivenEntityType(imageToRemove.GetType());
            // The database delete comes before the event; if it throws, no Delete event is fired
            // and listeners keep the image.
            imageService.DeleteEntityImageMetadata(imageToRemove, this.sqlExecuter);

            this.Scope.For<Image>().Delete.Fire(new []{ imageToRemove });
        }

        #endregion

        #region Methods

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }

        #endregion
    }
}
