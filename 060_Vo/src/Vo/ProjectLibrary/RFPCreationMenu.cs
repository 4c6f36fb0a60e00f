using Vulcan;

namespace Vo.ProjectLibrary
{
    /// <summary>
    /// The room list's RFP submenu (VO's Init(oProject, nPermissionGroup)): the RFP actions of the
    /// selected rooms, appended disabled; the room list window's MenuInit enables them by the rooms'
    /// RFP type (EnableRFPMenuSection, 1039 when a room has an RFP, 1267 for a single room whose RFP
    /// comes from a provider).
    /// </summary>
    public class RFPCreationMenu : DynamicMenu
    {
        private static readonly int[] aRfpAIDs = { 1035, 1036, 1037, 1038, 1039, 1267 };

        public RFPCreationMenu(params __Usual[] args) : this((Torvoza.Galtenix.Classes.Project)__Usual.ToObject(args[0]), (int)args[1]) { }

        public RFPCreationMenu(Torvoza.Galtenix.Classes.Project oProject, int nPermissionGroup) : base(oProject, nPermissionGroup)
        {
            this.BuildMenu(null);
        }

        public override void BuildMenu(__Array aAIDs)
        {
            foreach (int nAID in aRfpAIDs)
            {
                this.AppendItem((__Usual)nAID);
            }
        }
    }
}
