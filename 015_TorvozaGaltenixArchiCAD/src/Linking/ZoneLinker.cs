/*
 * Links a selected ArchiCAD zone to a room by opening the link-room dialog for that zone's Id, and
 * only AcZoneItem selections qualify.
 */
using AddIns.Frontend.WPF.Common;
using Integration.Concepts.Model;
using Torvoza.Galtenix.ArchiCAD.Dialogs;

namespace Torvoza.Galtenix.ArchiCAD.Linking
{
    class ZoneLinker : IElementLinker
    {
        private readonly ILinkRoomDialogService linkRoomDialogService;

        public ZoneLinker(ILinkRoomDialogService linkRoomDialogService)
        {
            this.linkRoomDialogService = linkRoomDialogService;
        }

        public bool CanLink(IExternalItem selection)
        {
            return selection is Classes.AcZoneItem;
        }

        public void Link(IExternalItem selection)
        {
            if (CanLink(selection))
            {
                // The as-cast cannot give null here because CanLink has just confirmed the type,
                // and other selections return without opening any dialog.
                linkRoomDialogService.ShowLinkRoomDialog((selection as Classes.AcZoneItem).Id, false);
            }
        }
    }
}
