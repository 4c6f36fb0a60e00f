/*
 * Abstract view command base for showing a room in an IFC viewer, passing its mediator scope and
 * module to ViewCommandBase.
 */
namespace Desktop.Rooms.Ifc
{
    using System.Windows;
    using Desktop.Common.Commands;
    using Desktop.Common.MainViews;
    using Frontend.Infrastructure.Notification;

    public abstract class IShowRoomInIfcViewerCommand : ViewCommandBase
    {
        protected IShowRoomInIfcViewerCommand(Mediator scope, IPerspectiveModule currentModule)
            : base(scope, currentModule)
        {
        }
    }
}
