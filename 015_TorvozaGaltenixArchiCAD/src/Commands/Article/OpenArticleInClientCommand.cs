/*
 * Command that opens the selected item's Galtenix article in the desktop client, and needs
 * read-equipment permission. It takes the first selected entry and reads the article directly from
 * the item. It calls the WCF application with the article's id in a route. If nothing is selected
 * or the item has no article, nothing happens, and the work runs through
 * DotNetDispatcher.ExecuteSafely.
 */
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Uri;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;
using Torvoza.Galtenix.ArchiCAD.Classes;

namespace Torvoza.Galtenix.ArchiCAD.Commands.Article
{
    using Language = Languages.Language;
    public class OpenArticleInClientCommand : DesktopCommand
    {
        private readonly IProject project;
        private readonly IEnumerable<IStaticPermissionCheck> minimumPermissions;

        public OpenArticleInClientCommand(Mediator scope, IProject project, HasAtLeastReadEquipmentPermission hasAtLeastReadEquipmentPermission)
            : base(scope)
        {
            this.project = project;
            this.minimumPermissions = hasAtLeastReadEquipmentPermission.InNewList();
        }

        public override string Title => Language.GetLang("LANG_OPEN_IN_GALTENIX");

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => minimumPermissions;

        protected override void ExecuteCore(object parameter)
        {
            string exceptionString;

            DotNetDispatcher.ExecuteSafely(() => {
                var selectedExternalItem = Scope.For<ExternalSelection>().Selection.Get().FirstOrDefault();

                if (selectedExternalItem != null)
                {
                    // Only the item's own article is used here, not the element type's.
                    var selectedGaltenixItem = selectedExternalItem.Item.GaltenixItem as Domain.Article;

                    if (selectedGaltenixItem != null)
                    {
                        // The id fills the {0} slot, so article 42 gives
                        // "articles/article/id/42/".
                        GaltenixWcfApplication.Call(ArchicadWcfError.Action, project, "articles/article/id/{0}/", selectedGaltenixItem.Id);
                    }
                }
            }, out exceptionString);
        }
    }
}
