/*
 * Lets the user add images to the Articles selected in the Mediator scope. Enabling is decided by
 * the inherited CanManipulateImageForGivenSelection. Execute resolves the Article image service,
 * collects the selected ids and passes both to the inherited SelectAndAddImagesToEntities. File
 * choice, permission and SQL work are left to AddImageCommandBase.
 */
namespace Desktop.Common.Images.Commands
{
    using System.Collections.Generic;
    using System.Linq;

    using Common.Notification;

    using Domain;
    using Domain.Services.Image;

    using Frontend.WPF.Services;

    using Infrastructure.Data;
    using Infrastructure.Extensions;

    public class AddArticleImageCommand : AddImageCommandBase
    {
        #region Constructors and Destructors

        public AddArticleImageCommand(Mediator scope, IUserPermission userPermission, ISqlExecuter sqlExecuter, IMessageBoxService messageBoxService, IImageServiceResolver imageServiceResolver)
            : base(scope, userPermission, sqlExecuter, messageBoxService, imageServiceResolver)
        {
        }

        #endregion

        #region Public Methods and Operators

        public override bool CanExecute(object parameter)
        {
            // The whole selection, of any size, goes to the inherited check.
            return this.CanManipulateImageForGivenSelection(this.Scope.For<Article>().Selection.Get());
        }

        public override void Execute(object parameter)
        {
            // The service is picked by the Article type itself, not by the runtime type of any
            // entity.
            IImageService imageService = this.GetImageServiceForGivenEntityType(typeof(Article));

            // Each selected Article adds its id once, read from the selection as it stands when
            // Execute runs.
            IEnumerable<int> ids = this.Scope.For<Article>().Selection.Get().Select(item => item.Id)
                .FastToIList();

            this.SelectAndAddImagesToEntities(ids, imageService);
        }

        #endregion
    }
}
