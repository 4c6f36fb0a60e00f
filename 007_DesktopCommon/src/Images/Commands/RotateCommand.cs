/*
 * Rotates the single selected writable image through the image service for its entity type, stores
 * the resulting bytes and fires an Edit notification. CanExecute requires exactly one selected
 * image that is not read-only, plus the base class's manipulation check for the focused entity
 * type. Execute does nothing when no image is selected or the image has no data.
 */
namespace Desktop.Common.Images.Commands
{
    #region Using Directives

    using Domain;
    using Infrastructure.Data;
    using Domain.IndexedDomain;
    using Domain.Services.Image;
    using Notification;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Desktop.Common.Commands;

    #endregion

    public class RotateCommand : ImageCommandBase
    {
        #region Fields

        /// <summary>
        /// Passed to the service when the rotated bytes are stored.
        /// </summary>
        private readonly ISqlExecuter sqlExecuter;

        #endregion

        #region Constructors and Destructors

        public RotateCommand(Mediator scope, IUserPermission userPermission, ISqlExecuter sqlExecuter, IImageServiceResolver imageServiceResolver) : base(scope, imageServiceResolver, userPermission)
        {
            this.sqlExecuter = sqlExecuter;
            this.Title = Torvoza.Galtenix.Language.Language.GetLang("LANG_ROTATE");
        }

        #endregion

        #region Properties

        public override string Title { get; }

        #endregion

        #region Public Methods and Operators

        public override bool CanExecute(object parameter)
        {
            ReadOnlyCollection<Image> images = Scope.For<Image>().Selection.Get();
            return images.Count == 1 && !images[0].IsReadOnly && CanManipulateImageForSelectionOfFocusedEntityType();
        }

        public override void Execute(object parameter)
        {
            Image firstImage = Scope.For<Image>().Selection.Get().FirstOrDefault();
            // The null-conditional check covers both an empty selection and an image without data.
            if (firstImage?.Data == null)
            {
                return;
            }

            IImageService imageService = GetImageServiceForGivenEntityType(firstImage.GetType());
            imageService.Rotate(firstImage);
            // Data is read after Rotate, so the bytes stored are whatever Rotate left on the
            // image. Swapping these two calls would store the unrotated data.
            imageService.UpdateImageData(firstImage.Id, firstImage.Data, sqlExecuter);

            // Fires with the rotated image only, since no other image's position changes.
            Scope.For<Image>().Edit.Fire(firstImage);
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
