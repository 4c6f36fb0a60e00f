/*
 * Binds the generic open-product-for-occurrence command to the occurrence list view model and its
 * item type, so it reads the occurrence list pane; all behavior comes from the base class.
 */
namespace Desktop.Common.Products.Commands
{
    using Desktop.Common.MainViews;
    using Desktop.Common.Occurrences;
    using Desktop.Common.Dialogs;
    using Frontend.Infrastructure.Notification;
    using Infrastructure.ORM;
    using Domain;

    public class OpenProductForOccurrenceCommand : OpenProductForOccurrenceBaseCommand<OccurrenceListViewModel, OccurrenceListItemViewModel>
    {
        public OpenProductForOccurrenceCommand(Mediator scope, IPerspectiveModule perspectiveModule, IUserPermission permission, IDbItemBuilderFactory builderFactory, IProductDialogStarter productDialogStarter) 
            : base(scope, perspectiveModule, permission, builderFactory, productDialogStarter) {}
    }
}
