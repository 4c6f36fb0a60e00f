/*
 * Unlinks the selected Revit room from Galtenix when the user has at least write-room permission.
 * ExecuteCore queues a task on the Revit plugin queue together with a localized please-wait text.
 * That task checks the first selected item and opens a transaction on the active document. It then
 * hands the item to the unlinking service and commits with checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF;
using Autodesk.Revit.UI;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Frontend.Infrastructure.Notification;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Linking;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.PropertyPanel.Commands
{
    public class UnlinkRoomCommand : DesktopCommand, IUnlinkRoomCommand
    {
        /// <summary>
        /// Resolved lazily, so the unlinking service and the permission source are created only
        /// when the command first runs or checks permissions.
        /// </summary>
        private readonly Lazy<IUnlinkingService> unlinkingService;
        private readonly Lazy<IUserPermission> userPermission;

        public UnlinkRoomCommand(Mediator scope, Lazy<IUnlinkingService> unlinkingService, Lazy<IUserPermission> userPermission) : base(scope)
        {
            this.unlinkingService = unlinkingService;
            this.userPermission = userPermission;
        }

        public override string Title => Language.Language.GetLang("LANG_UNLINK");

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new StaticRules.HasAtLeastWriteRoomPermission(userPermission.Value)
            };
        }

        protected override void ExecuteCore(object parameter)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(o =>
                {
                    var selection = Scope.For<ExternalSelection>().Selection.Get().FirstOrDefault();
                    if (selection == null)
                    {
                        return;

                    }
                    // All three conditions must hold: the selection is linked, its Galtenix side
                    // is a Room and its Revit side is a RevitSpatialElement; otherwise the task
                    // ends before any transaction opens.
                    if (selection.IsLinked == false || selection.Item.GaltenixItem is Room == false || selection.Item.ExternalElement is RevitSpatialElement == false)
                    {
                        return;
                    }
                    
                    var revitDocument = o.ActiveUIDocument.Document;
                    var ci = new RevitIdlingCommandData(revitDocument);

                    var t = RevitUtils.InitializeTransaction(revitDocument, Language.Language.GetLang("LANG_UNLINKING_ROOM_FROM_GALTENIX"));
                    t.Start();
                    
                    // The service does not unlink at this point; it queues its own task, which
                    // opens a separate transaction for the unlink.
                    unlinkingService.Value.Unlink(selection.Item);

                    RevitUtils.CommitWithChecks(t, ci.Document);
                },
                null, Language.Language.GetLang("LANG_UNLINKING_PLEASE_WAIT"));
        }
    }
}
