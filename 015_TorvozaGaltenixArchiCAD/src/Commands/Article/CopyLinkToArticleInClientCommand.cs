/*
 * Copies a client link for the articles currently selected in the external selection. The work is
 * delegated to CopyGaltenixUriCommand, and this class supplies the selection, an empty
 * notification hook and a wrapped ExecuteCore.
 */
using AddIns.Frontend.WPF;
using Desktop.Common.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.ArchiCAD.Classes;

namespace Torvoza.Galtenix.ArchiCAD.Commands.Article
{
    public class CopyLinkToArticleInClientCommand : CopyGaltenixUriCommand<Domain.Article>
    {
        public CopyLinkToArticleInClientCommand(Mediator scope, IUriComposer uriComposer)
            : base(scope, uriComposer) { }

        protected override IReadOnlyCollection<Domain.Article> GetSelection()
        {
            // Every selected item must hold a Domain.Article, or the explicit cast throws
            // InvalidCastException; Distinct drops an article that is selected twice.
            return Scope.For<ExternalSelection>().Selection.Get()
                .Select(es => (Domain.Article)es.Item.GaltenixItem)
                .Distinct()
                .AsReadOnly();
        }

        /// <summary>
        /// Empty override, so this command adds no notification of its own.
        /// </summary>
        protected override void ShowNotification() { }

        protected override void ExecuteCore(object parameter)
        {
            // The base copy runs inside DotNetDispatcher.ExecuteSafely, and its out result is
            // discarded.
            DotNetDispatcher.ExecuteSafely(() => base.ExecuteCore(parameter), out var _);
        }
    }
}
