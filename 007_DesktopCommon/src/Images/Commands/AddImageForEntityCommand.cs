/*
 * Gates and runs adding images to the entities currently selected for type T. CanExecuteCore lets
 * the base class decide from the scope's selection of T, viewed as ISupportImage; ExecuteCore
 * resolves the upload service for T and hands that selection to the base class's shared
 * select-and-add routine.
 */
using Desktop.Common.Images.Services;
using Desktop.Common.Images.ViewModels;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;
using Frontend.WPF.Services;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Desktop.Common.Images.Commands
{
    public class AddImageForEntityCommand<T> : AddImageCommandBase where T : class, ISupportImage
    {
        public AddImageForEntityCommand(Mediator scope, IUserPermission userPermission, ISqlExecuter sqlExecuter, IMessageBoxService messageBoxService, IImageUploadServiceResolver imageServiceResolver, IUserPreferenceService userPreferenceService, IDbItemBuilderFactory dbItemMapperBuilderFactory) : base(scope, userPermission, sqlExecuter, messageBoxService, imageServiceResolver, userPreferenceService, dbItemMapperBuilderFactory)
        {
        }

        protected override bool CanExecuteCore(object parameter)
        {
            return CanManipulateImageForGivenSelection(Scope.For<T>().Selection.Get().Cast<ISupportImage>());
        }

        protected override void ExecuteCore(object parameter)
        {
            var service = GetImageUploadServiceForGivenEntityType(typeof(T));
            // The selection is read again at execution time, so the entities selected when the
            // command runs are the ones that receive images.
            var entities = Scope.For<T>().Selection.Get().AsList();

            SelectAndAddImagesToEntities(entities, service);
        }
    }
}
