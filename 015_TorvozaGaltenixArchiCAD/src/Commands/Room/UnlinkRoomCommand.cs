/*
 * Unlinks the first selected zone from its galteNix room, then rewrites the shared selection so
 * that entries for that zone show as not linked. The work is queued through
 * acContext.ExecuteOnNextContextEntry. It runs inside an ArchiCAD transaction titled with the
 * localized unlinked text formatted with Title. The unlinking itself is handed to
 * IZoneUnlinkingService together with the current room config, and write room permission is the
 * minimum.
 */
using System.Collections.Generic;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.Common;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Frontend.Infrastructure.Notification;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.ArchiCAD._Services;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Languages;
using System.Linq;
using Desktop.Common.Uri;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Torvoza.Galtenix.ArchiCAD.Commands.Room
{
    using Language = Languages.Language;
    public class UnlinkRoomCommand : DesktopCommand
    {
        private readonly HasAtLeastWriteRoomPermission atLeastWriteRoomPermission;
        private readonly IZoneUnlinkingService unlinkingService;
        private readonly IRoomConfigProvider roomConfigProvider;
        private readonly IArchiCADContextProxy acContext;
        private readonly ICanExecuteInTransaction acTransaction;

        public UnlinkRoomCommand(Mediator scope, HasAtLeastWriteRoomPermission atLeastWriteRoomPermission, IZoneUnlinkingService unlinkingService, IRoomConfigProvider roomConfigProvider,
            IArchiCADContextProxy acContext,
            ICanExecuteInTransaction acTransaction
            ) : base(scope)
        {
            this.atLeastWriteRoomPermission = atLeastWriteRoomPermission;
            this.unlinkingService = unlinkingService;
            this.roomConfigProvider = roomConfigProvider;
            this.acContext = acContext;
            this.acTransaction = acTransaction;
        }

        public override string Title =>
            Language.GetLang("LANG_UNLINK");

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck> { atLeastWriteRoomPermission };
        }

        protected override void ExecuteCore(object parameter)
        {
            // The selection is read inside the queued delegate, not at the moment ExecuteCore is
            // called.
            acContext.ExecuteOnNextContextEntry(() =>
                {
                    acTransaction.ExecuteInTransaction(
                        Language.GetLang("LANG_UNLINKED_FROM_GALTENIX").FormatWith(Title), () =>
                        {
                            var currentSelection = Scope.For<ExternalSelection>().Selection.Get().FirstOrDefault();

                            // An empty or non-zone first selection changes nothing, yet the
                            // transaction delegate still returns true.
                            if (currentSelection != null && currentSelection.IsZoneSelection())
                            {
                                var zone = (AcZoneItem)currentSelection.Item.ExternalElement;
                                var room = (Domain.Room)currentSelection.Item.GaltenixItem;

                                unlinkingService.Unlink(zone, room, roomConfigProvider.GetCurrentConfig());

                                // The selection is read again after unlinking and split by whether
                                // an entry's first external item is the unlinked zone, matched on
                                // Id.
                                var totalSelection = Scope.For<ExternalSelection>().Selection.Get();
                                var badSelection = totalSelection.Where(x => (x.Item.AllExternalItems.FirstOrDefault() as AcZoneItem)?.Id == zone.Id).ToList();
                                var goodSelection = totalSelection.Except(badSelection).ToList();
                                // Matching entries are replaced by new NotLinked wrappers that
                                // keep the external element but carry no room.
                                badSelection = badSelection.Select(x => new ExternalSelection(new LinkedItemBase<IExternalItem, IParametricItem>
                                {
                                    State = LinkedItemStates.NotLinked,
                                    GaltenixItem = null,
                                    ExternalElement = x.Item.ExternalElement
                                })).ToList();

                                // Replaced entries are put first. For example, [A on zone 5, B on
                                // zone 7] becomes [A not linked, B] after zone 5 is unlinked.
                                Scope.For<ExternalSelection>().Selection.Set(badSelection.Concat(goodSelection));
                            }

                            return true;
                        });
                }
            );
        }

    }
}
