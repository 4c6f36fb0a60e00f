/*
 * Copies a link for the rooms behind the current ArchiCAD selection, reusing
 * CopyGaltenixUriCommand. GetSelection supplies the rooms, ShowNotification is overridden with no
 * action, and the base execution runs inside DotNetDispatcher.ExecuteSafely.
 */
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF;
using Desktop.Common.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Desktop.Common.Uri;

namespace Torvoza.Galtenix.ArchiCAD.Commands.Room
{
    public class CopyLinkToRoomInClientCommand : CopyGaltenixUriCommand<Domain.Room>
    {
        public CopyLinkToRoomInClientCommand(Mediator scope, IUriComposer uriComposer) : base(scope, uriComposer)
        {
        }

        /// <summary>
        /// Each selected entry's GaltenixItem is cast to Room, so a non-room item throws. Distinct
        /// collapses duplicates, so two zones linked to one room yield one entry.
        /// </summary>
        protected override IReadOnlyCollection<Domain.Room> GetSelection()
        {
            return Scope.For<ExternalSelection>().Selection.Get()
                .Select(es => (Domain.Room) es.Item.GaltenixItem)
                .Distinct()
                .AsReadOnly();
        }

        protected override void ShowNotification()
        {
            
        }

        protected override void ExecuteCore(object parameter)
        {
            string exception;
            DotNetDispatcher.ExecuteSafely(() =>
            {
                base.ExecuteCore(parameter);
            }, out exception);
        }
    }
}
