using Vulcan;

namespace Vo.ProjectLibrary
{
    /// <summary>
    /// The room list's finishes (room surface treatment) submenu (VO's Init(oProject,
    /// nPermissionGroup)): the finishes actions of the selected rooms, appended disabled; the room
    /// list window's MenuInit enables them by the rooms' finishes type (EnableFinishesMenuSelection,
    /// 1171 when a room has finishes, 1269 for a single room whose finishes come from a provider).
    /// </summary>
    public class RoomSurfaceTreatmentCreationMenu : DynamicMenu
    {
        private static readonly int[] aFinishesAIDs = { 1167, 1168, 1169, 1170, 1171, 1269 };

        public RoomSurfaceTreatmentCreationMenu(params __Usual[] args) : this((Torvoza.Galtenix.Classes.Project)__Usual.ToObject(args[0]), (int)args[1]) { }

        public RoomSurfaceTreatmentCreationMenu(Torvoza.Galtenix.Classes.Project oProject, int nPermissionGroup) : base(oProject, nPermissionGroup)
        {
            this.BuildMenu(null);
        }

        public override void BuildMenu(__Array aAIDs)
        {
            foreach (int nAID in aFinishesAIDs)
            {
                this.AppendItem((__Usual)nAID);
            }
        }
    }
}
