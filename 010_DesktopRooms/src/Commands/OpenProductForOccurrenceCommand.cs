/*
 * Binds the shared open-product-for-occurrence command logic to the room occurrence list view
 * model and its row view model. Every dependency is passed straight to the generic base class, and
 * this class adds no members of its own.
 */
using Desktop.Common.Events;
using Desktop.Rooms.Occurrences;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Desktop.Common.MainViews;
using Desktop.Common.Products.Commands;
using Domain;
using Desktop.Common.Dialogs;

namespace Desktop.Rooms.Commands
{
    public class OpenProductForOccurrenceCommand : OpenProductForOccurrenceBaseCommand<OccurrencesInRoomListViewModel, OccurrenceInRoomViewModel>
    {
        public OpenProductForOccurrenceCommand(    
            Mediator scope, 
            IPerspectiveModule perspectiveModule,
            IUserPermission permission,
            IDbItemBuilderFactory builderFactory,
            IProductDialogStarter productDialogStarter) 
            : base(scope, perspectiveModule, permission, builderFactory, productDialogStarter)
        {
        }
    }
}
