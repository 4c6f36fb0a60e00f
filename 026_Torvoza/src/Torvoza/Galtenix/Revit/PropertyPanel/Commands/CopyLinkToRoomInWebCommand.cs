/*
 * Gives the base web-link command the Room objects behind the current external selection, and
 * turns off its notification. The IProject and IWebUriComposer pass straight through to the base
 * class.
 */
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF;
using Domain.Services;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Integration.Concepts;
using Integration.Concepts.Model;
using Infrastructure;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Frontend.Infrastructure.Commands;

namespace Torvoza.Galtenix.Revit.PropertyPanel.Commands
{
    public class CopyLinkToRoomInWebCommand : CopyWebLinkCommand<Room>
    {
        public CopyLinkToRoomInWebCommand(Mediator scope, IProject project, IWebUriComposer uriComposer)
            : base(scope, project, uriComposer)
        {
        }

        /// <summary>
        /// The cast throws unless every entry's Item is an ILinkedGaltenixItem of IParametricItem
        /// holding a Room. Distinct turns repeats of one Room into a single entry.
        /// </summary>
        protected override IReadOnlyCollection<Room> GetSelection()
        {
            return this.Scope.For<ExternalSelection>().Selection
                .Get()
                .Select(es => (Room)((ILinkedGaltenixItem<Infrastructure.ORM.IParametricItem>)es.Item).GaltenixItem)
                .Distinct()
                .AsReadOnly();
        }

        /// <summary>
        /// The empty override means this hook does nothing here.
        /// </summary>
        protected override void ShowNotification()
        {
        }
    }
}
