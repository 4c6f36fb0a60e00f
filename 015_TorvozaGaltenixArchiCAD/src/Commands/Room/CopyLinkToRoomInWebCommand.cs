/*
 * Copies web links for the selected rooms through CopyWebLinkCommand. It supplies the distinct
 * room selection, suppresses notification and wraps execution in DotNetDispatcher.ExecuteSafely.
 */
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Infrastructure;
using Torvoza.Galtenix.ArchiCAD.Classes;

namespace Torvoza.Galtenix.ArchiCAD.Commands.Room
{
    public class CopyLinkToRoomInWebCommand : CopyWebLinkCommand<Domain.Room>
    {
        public CopyLinkToRoomInWebCommand(Mediator scope, IProject project, IWebUriComposer uriComposer) : base(scope, project, uriComposer)
        {
        }

        protected override IReadOnlyCollection<Domain.Room> GetSelection()
        {
            // Each selected item is cast to Domain.Room, so a mixed selection throws; a room
            // selected twice yields one link.
            return Scope.For<ExternalSelection>().Selection.Get()
                .Select(es => (Domain.Room) es.Item.GaltenixItem)
                .Distinct()
                .AsReadOnly();
        }

        protected override void ShowNotification() { }

        protected override void ExecuteCore(object parameter)
        {
            // The out parameter is typed as string here, and its value is discarded.
            DotNetDispatcher.ExecuteSafely(() => base.ExecuteCore(parameter), out string _);
        }
    }
}
