/*
 * Command that opens the selected articles in the Galtenix web interface by reusing
 * OpenInGaltenixWebCommand. It supplies the selection and read-equipment permission, and runs the
 * base execution through DotNetDispatcher.ExecuteSafely. Every selected entry is mapped to its
 * item's article.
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
using Languages;
using Torvoza.Galtenix.ArchiCAD.Classes;

namespace Torvoza.Galtenix.ArchiCAD.Commands.Article
{
    public class OpenArticleInWebCommand : OpenInGaltenixWebCommand<Domain.Article>
    {
        private readonly IEnumerable<IStaticPermissionCheck> minimumPermissions;

        public OpenArticleInWebCommand(
            Mediator scope,
            HasAtLeastReadEquipmentPermission hasAtLeastReadEquipment,
            IProject project,
            IWebUriComposer uriComposer)
            : base(scope, project, uriComposer)
        {
            minimumPermissions = hasAtLeastReadEquipment.InNewList();
        }

        protected override IReadOnlyCollection<Domain.Article> GetSelection()
        {
            // The explicit cast throws if an item's GaltenixItem is a different type, and Distinct
            // collapses several elements that share one article into a single entry.
            return
                Scope.For<ExternalSelection>()
                    .Selection.Get()
                    .Select(s => (Domain.Article)s.Item.GaltenixItem)
                    .Distinct()
                    .AsReadOnly();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => minimumPermissions;

        protected override void ExecuteCore(object parameter)
        {
            string exceptionString;

            // The base command's execution runs inside ExecuteSafely.
            DotNetDispatcher.ExecuteSafely(() => {
                base.ExecuteCore(parameter);
            }, out exceptionString);
        }
    }
}
