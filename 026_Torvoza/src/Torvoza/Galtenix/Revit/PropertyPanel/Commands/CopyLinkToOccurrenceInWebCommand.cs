/*
 * Gives the base web-link command the Occurrence objects behind the current external selection,
 * and turns off its notification. The base class builds the link from the IProject and
 * IWebUriComposer passed through the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF;
using Domain.Services;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Integration.Concepts;
using Integration.Concepts.Model;
using Infrastructure;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;

namespace Torvoza.Galtenix.Revit.PropertyPanel.Commands
{
    public class CopyLinkToOccurrenceInWebCommand : CopyWebLinkCommand<Occurrence>
    {
        public CopyLinkToOccurrenceInWebCommand(Mediator scope, IProject project, IWebUriComposer uriComposer)
            : base(scope, project, uriComposer)
        {
        }

        /// <summary>
        /// The cast throws unless each entry's Item is an ILinkedGaltenixItem of IParametricItem
        /// holding an Occurrence. Distinct turns repeats of one Occurrence into a single entry.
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
        /// The empty override means this hook does nothing here.
        /// </summary>
        protected override void ShowNotification()
        {
        }
    }
}
