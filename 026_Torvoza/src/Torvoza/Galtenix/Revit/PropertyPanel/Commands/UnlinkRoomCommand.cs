/*
 * A property-panel command that unlinks the currently selected Revit room from its Galtenix room
 * and requires at least write-room permission. Execution is deferred to a one-time plugin task
 * that shows a localized please-wait message. The task checks the first external selection, opens
 * a transaction on the active document, hands the item to the unlinking service and commits with
 * checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Galtenix.Components;
using Frontend.Infrastructure.Notification;
using Languages;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Linking;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.PropertyPanel.Commands
{
    using Language = Languages.Language;
    public class UnlinkRoomCommand : DesktopCommand, IUnlinkRoomCommand
    {
        private readonly Lazy<IUnlinkingService> unlinkingService;
        private readonly Lazy<IUserPermission> userPermission;

        public UnlinkRoomCommand(Mediator scope,
            Lazy<IUnlinkingService> unlinkingService,
            Lazy<IUserPermission> userPermission) : base(scope)
        {
            this.unlinkingService = unlinkingService;
            this.userPermission = userPermission;
        }
        
        public override string Title => Language.GetLang("LANG_UNLINK");

        /// <summary>
        /// Returns the single static check, so users without write-room permission cannot run the
        /// command.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck> { new HasAtLeastWriteRoomPermission(userPermission.Value) };
        }

        protected override void ExecuteCore(object parameter)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(o =>
            {
                // Only the first selection is considered. The task stops silently when there is no
                // selection, when it is not linked, when its Galtenix item is not a Room, or when
                // its external element is not a RevitSpatialElement.
                var selection = Scope.For<AddIns.Frontend.WPF.ExternalSelection>().Selection.Get().FirstOrDefault();
                if (selection == null
                    || !selection.IsLinked
                    || !(selection.Item.GaltenixItem is Room)
                    || !(selection.Item.ExternalElement is RevitSpatialElement))
                {
                    return;
                }

                var document = o.ActiveUIDocument.Document;
                var revitCommandData = new Classes.RevitIdlingCommandData(document);

                // The transaction uses the same localized name as the one opened by the unlinking
                // service.
                var transaction = RevitUtils.InitializeTransaction(document, Language.GetLang("LANG_UNLINKING_ROOM_FROM_GALTENIX"));

                transaction.Start();
                unlinkingService.Value.Unlink(selection.Item);
                RevitUtils.CommitWithChecks(transaction, revitCommandData.Document);
            }, null, Language.GetLang("LANG_UNLINKING_PLEASE_WAIT"));
        }
    }
}
