/*
 * Gives the base clipboard-link command the Occurrence objects behind the current external
 * selection, and turns off its notification. Building the link is left to the base class and its
 * IUriComposer.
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
    public class CopyLinkToOccurrenceInClientCommand : CopyGaltenixUriCommand<Occurrence>
    {
        public CopyLinkToOccurrenceInClientCommand(Mediator scope, IUriComposer uriComposer) : base(scope, uriComposer)
        {
        }

        /// <summary>
        /// Each selected entry's Item must be an ILinkedGaltenixItem of IParametricItem whose
        /// GaltenixItem is an Occurrence, or the cast throws. Distinct collapses entries that share
        /// one Occurrence.
        /// </summary>
        protected override IReadOnlyCollection<Occurrence> GetSelection()
        {
            return this.Scope.For<ExternalSelection>().Selection
                .Get()
                .Select(es => (Occurrence)((ILinkedGaltenixItem<Infrastructure.ORM.IParametricItem>)es.Item).GaltenixItem)
                .Distinct()
                .AsReadOnly();
        }

        /// <summary>
        /// The empty override means this hook does nothing for occurrence links.
        /// </summary>
        protected override void ShowNotification()
        {
        }
    }
}
