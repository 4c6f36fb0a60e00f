/*
 * Copies web links for selected occurrences by feeding CopyWebLinkCommand the distinct selection.
 * It adds no notification and keeps the base execution path unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF;
using Desktop.Common.Commands;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Infrastructure;

namespace Torvoza.Galtenix.ArchiCAD.Commands.Occurrence
{
    public class CopyLinkToOccurrenceInWebCommand : CopyWebLinkCommand<Domain.Occurrence>
    {
        public CopyLinkToOccurrenceInWebCommand(Mediator scope, IProject project, IWebUriComposer uriComposer) : base(scope, project, uriComposer)
        {
        }

        protected override IReadOnlyCollection<Domain.Occurrence> GetSelection()
        {
            // The explicit cast requires an all-occurrence selection; an empty selection yields an
            // empty collection.
            return Scope.For<ExternalSelection>().Selection.Get()
                .Select(es => (Domain.Occurrence)es.Item.GaltenixItem)
                .Distinct()
                .AsReadOnly();
        }

        protected override void ShowNotification() { }
    }
}
