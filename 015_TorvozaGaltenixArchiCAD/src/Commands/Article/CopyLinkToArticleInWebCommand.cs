/*
 * Copies web links for the selected articles by supplying the selection to CopyWebLinkCommand,
 * which also receives the project and web URI composer. Notification is left empty, and execution
 * is wrapped in DotNetDispatcher.ExecuteSafely.
 */
using Desktop.Common.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using System.Collections.Generic;
using System.Linq;
using Domain.Services;
using Infrastructure;
using Torvoza.Galtenix.ArchiCAD.Classes;
using AddIns.Frontend.WPF;

namespace Torvoza.Galtenix.ArchiCAD.Commands.Article
{
    public class CopyLinkToArticleInWebCommand : CopyWebLinkCommand<Domain.Article>
    {
        public CopyLinkToArticleInWebCommand(Mediator scope, IProject project, IWebUriComposer uriComposer)
            : base(scope, project, uriComposer) { }

        protected override IReadOnlyCollection<Domain.Article> GetSelection()
        {
            // Casts each selected item to Domain.Article; a selection holding any other type
            // throws InvalidCastException, and duplicates collapse to one entry.
            return Scope.For<ExternalSelection>().Selection.Get()
                .Select(es => (Domain.Article)es.Item.GaltenixItem)
                .Distinct()
                .AsReadOnly();
        }

        protected override void ShowNotification() { }

        protected override void ExecuteCore(object parameter)
        {
            // The out value of ExecuteSafely is discarded, so nothing reported through it reaches
            // the caller.
            DotNetDispatcher.ExecuteSafely(() => base.ExecuteCore(parameter), out var _);
        }
    }
}
