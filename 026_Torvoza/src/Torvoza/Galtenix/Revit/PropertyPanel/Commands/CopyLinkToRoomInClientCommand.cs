/*
 * Gives the base clipboard-link command the Room objects behind the current external selection,
 * and turns off its notification. The base class builds the URI through IUriComposer.
 */
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;
using Integration.Concepts;
using Integration.Concepts.Model;
using Infrastructure;

namespace Torvoza.Galtenix.Revit.PropertyPanel.Commands
{
    /// <summary>
    /// Copies a link to the selected item to the clipboard.
    /// </summary>
    public class CopyLinkToRoomInClientCommand : CopyGaltenixUriCommand<Room>
    {
        public CopyLinkToRoomInClientCommand(Mediator scope, IUriComposer uriComposer) : base(scope, uriComposer)
        {
        }

        /// <summary>
        /// The cast throws unless each entry's Item is an ILinkedGaltenixItem of IParametricItem
        /// whose GaltenixItem is a Room. Distinct keeps one entry per Room.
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
        /// The empty override means this hook does nothing for room links.
        /// </summary>
        protected override void ShowNotification()
        {
        }
    }
}
