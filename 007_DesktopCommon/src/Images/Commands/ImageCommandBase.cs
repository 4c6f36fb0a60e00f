/*
 * Shared base for the image commands. It works out which entity type the image pane belongs to,
 * and returns that type's selected entities that support images. It checks whether the user may
 * manipulate them and resolves the matching image service or upload service.
 * GetFocusedEntityForImagePane records the last focused non-Image type in a field. Every caller,
 * including CanExecute checks, therefore updates that state, and later calls made while the Image
 * pane has focus depend on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;
using Domain.Services;
using Domain.Services.Images;
using Desktop.Common.Commands;
using Desktop.Common.Images.Services;
using Domain;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Desktop.Common.Images.Commands
{
    public abstract class ImageCommandBase : DesktopCommand
    {
		private readonly IImageUploadServiceResolver imageServiceResolver;
		private readonly IDbItemBuilderFactory itemMapperBuilderFactory;
        private readonly IUserPreferenceService userPreferenceService;
        private readonly IUserPermission userPermission;

		/// <summary>
		/// Last focused type other than Image. It is overwritten with null when nothing has focus.
		/// </summary>
		private Type lastISupportImageFocus;

		protected ImageCommandBase(Mediator scope, IImageUploadServiceResolver imageServiceResolver, IDbItemBuilderFactory dbItemMapperBuilderFactory, IUserPreferenceService userPreferenceService, IUserPermission userPermission)
            : base(scope)
        {
            this.imageServiceResolver = imageServiceResolver;
			this.itemMapperBuilderFactory = dbItemMapperBuilderFactory;
			this.userPreferenceService = userPreferenceService;
            this.userPermission = userPermission;
        }

        protected bool CanManipulateImageForGivenSelection(IEnumerable<ISupportImage> entities)
        {
            var entityList = entities.AsList();
            // An empty selection gives false. Otherwise every entity must allow image manipulation
            // for the current user.
            return entityList.Any() && entityList.All(item => item.CanManipulateImage(userPermission));
        }

        protected bool CanManipulateImageForSelectionOfFocusedEntityType()
        {
            return CanManipulateImageForGivenSelection(GetSelectedEntitiesOfFocusedEntityType());
        }

        protected IEnumerable<ISupportImage> GetSelectedEntitiesOfFocusedEntityType()
        {
            var focusedEntityType = GetFocusedEntityForImagePane();
	        if (focusedEntityType == null)
		        return Enumerable.Empty<ISupportImage>();
			// OfType drops selected items that do not implement ISupportImage. AsList materialises
			// the result so callers can enumerate it more than once.
			return Scope.For(focusedEntityType).Selection.Get().OfType<ISupportImage>().AsList();
        }

        protected IImageService GetImageServiceForGivenEntityType(Type entityType)
        {
			return imageServiceResolver.GetServiceFor(entityType, itemMapperBuilderFactory);
        }

		protected IImageUploadService GetImageUploadServiceForGivenEntityType(Type entityType)
        {
			return imageServiceResolver.GetUploadServiceFor(entityType, itemMapperBuilderFactory, userPreferenceService);
        }

		protected IImageService GetImageServiceOfFocusedEntityType()
        {
	        var focusedEntityType = GetFocusedEntityForImagePane();
			// Returns null when no entity type has focus, and callers receive that null.
			if (focusedEntityType == null)
		        return null;
			return GetImageServiceForGivenEntityType(focusedEntityType);
        }

		protected IImageUploadService GetImageUploadServiceOfFocusedEntityType()
        {
			var focusedEntityType = GetFocusedEntityForImagePane();
			if (focusedEntityType == null)
				return null;
			return GetImageUploadServiceForGivenEntityType(focusedEntityType);
        }

        /// <summary>
        /// When a non-Image type has focus, that type is returned and remembered. When the Image
        /// pane has focus, a remembered type wins. Only without one is the owning type taken from
        /// the first selected image's service. If no image is selected either, typeof(Image) itself
        /// is returned. Example: focus Room, then click into the image pane, and Room is returned.
        /// </summary>
        protected Type GetFocusedEntityForImagePane()
        {
            var focusedEntityType = Scope.Focus.GetFocusedEntityType();
            if(focusedEntityType != typeof(Image))
                lastISupportImageFocus = focusedEntityType;
            
            if (focusedEntityType == typeof(Image))
            {
                var focusedImage = Scope.For<Image>().Selection.Get().FirstOrDefault();
                if (focusedImage != null)
                    focusedEntityType = GetImageServiceForGivenEntityType(focusedImage.GetType()).EntityType;

                if (lastISupportImageFocus != null)
                    focusedEntityType = lastISupportImageFocus;
            }
            return focusedEntityType;
        }
    }
}
