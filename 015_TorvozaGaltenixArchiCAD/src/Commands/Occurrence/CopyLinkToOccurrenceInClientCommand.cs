/*
 * Copies client links for selected occurrences through CopyGaltenixUriCommand. It supplies only
 * the selection and an empty notification hook, so it keeps the base ExecuteCore unwrapped.
 */
using AddIns.Frontend.WPF;
using Desktop.Common.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.ArchiCAD.Commands.Occurrence
{
    public class CopyLinkToOccurrenceInClientCommand : CopyGaltenixUriCommand<Domain.Occurrence>
    {
        public CopyLinkToOccurrenceInClientCommand(Mediator scope, IUriComposer uriComposer) : base(scope, uriComposer)
        {
        }

        protected override IReadOnlyCollection<Domain.Occurrence> GetSelection()
        {
            // Every selected item must be a Domain.Occurrence, or the cast throws; Distinct
            // removes repeats.
            return Scope.For<ExternalSelection>().Selection.Get()
                .Select(es => (Domain.Occurrence)es.Item.GaltenixItem)
                .Distinct()
                .AsReadOnly();
        }

        protected override void ShowNotification() { }
    }
}
