/*
 * Asks a running Revit instance, through the WCF client, to select the first selected occurrence.
 * It prefers the IFC GUIDs supplied by the provider and falls back to selecting by room and
 * article when there are none. Unlike the ArchiCAD command, it does not need a room to be enabled.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Wcf;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Common.Occurrences.Commands
{
    public class ShowOccurrenceInRevitCommand : DesktopCommand
    {
        private readonly IDbToRevitWcfClient wcfClient;
        private readonly IOccurrenceIfcGuidProvider ifcGuidProvider;
        private readonly IUserPermission permission;

        public override string Title { get; } = Language.GetLang("LANG_SHOW_IN_REVIT");

        public ShowOccurrenceInRevitCommand(Mediator scope, IDbToRevitWcfClient wcfClient, IOccurrenceIfcGuidProvider ifcGuidProvider, IUserPermission permission) : base(scope)
        {
            this.wcfClient = wcfClient;
            this.ifcGuidProvider = ifcGuidProvider;
            this.permission = permission;
            RefreshCanExecuteWhenSelectionChange<Domain.Occurrence>();
        }

        public bool IsConnectedToRevit => wcfClient.CadInstanceIsRunning();

        protected override bool CanExecuteCore(object parameter)
        {
            var selection = Scope.For<Domain.Occurrence>().Selection.Get();
            if (selection.Any() == false)
            {
                return false;
            }

            var isOccurrenceSaved = selection.First().IsNew == false;
            var hasArticleAssigned = selection.First().Article != null;

            // No room is required here. Without GUIDs and without a room, ExecuteCore simply sends
            // nothing.
            return isOccurrenceSaved && hasArticleAssigned && IsConnectedToRevit;
        }

        protected override void ExecuteCore(object parameter)
        {
            var occurrence = Scope.For<Domain.Occurrence>().Selection.Get().FirstOrDefault();
            if (occurrence != null)
            {
                // The result is materialized once so that Any and the WCF call see the same items
                // without enumerating the provider's sequence twice.
                var ifcGuids = ifcGuidProvider.GetIfcGuids(occurrence).ToList();

                if (ifcGuids.Any())
                {
                    // The room may be null here, in which case a null room id is sent. ArticleId
                    // is used rather than Article.Id.
                    wcfClient.SelectOccurrenceByIfcGuid(occurrence.Room?.Id, occurrence.ArticleId, ifcGuids);
                }
                else
                {
                    // This fallback needs the Room reference to be loaded, and if it is not, the
                    // command finishes without contacting Revit.
                    if (occurrence.Room != null)
                    {
                        wcfClient.SelectOccurrenceByRoomAndArticle(occurrence.Room.Id, occurrence.Article.Id);
                    }
                }
            }
        }

        protected override IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new Desktop.Common.Commands.StaticPermissionChecks
                   {
                       new Desktop.Common.Commands.StaticRules.HasAtLeastReadEquipmentPermission(permission)
                   };
        }
    }
}
