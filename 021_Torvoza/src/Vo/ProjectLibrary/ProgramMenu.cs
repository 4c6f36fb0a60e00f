namespace Vo.ProjectLibrary
{
    /// <summary>
    /// The room programme windows' menu (held nowhere; its items, set in the lost VO Init, are not
    /// known): a menu of the project and permission group the RFP windows create it with.
    /// </summary>
    public class ProgramMenu : _Menu
    {
        public ProgramMenu(Torvoza.Galtenix.Classes.Project oProject, int nPermissionGroup) : base(oProject, nPermissionGroup)
        {
        }
    }
}
