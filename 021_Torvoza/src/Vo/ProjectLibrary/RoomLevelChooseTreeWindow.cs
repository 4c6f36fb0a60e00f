using Vulcan;

namespace Vo.ProjectLibrary
{
    /// <summary>
    /// The room choose dialog's tree tab (held nowhere; its VO Init, which built the room levels
    /// from these values, is lost like the other windows'): the choose-dialog tree window in the form
    /// the room choose dialog creates it (owner, project, where condition, all projects, where
    /// parameters).
    /// </summary>
    public class RoomLevelChooseTreeWindow : DBItemChooseTreeWindow
    {
        public RoomLevelChooseTreeWindow(__Usual oOwner, Torvoza.Galtenix.Classes.Project oProject, string cWhereCondition, bool lAllProjects, __Array aWhereParams)
            : base(oOwner, __Usual.op_Implicit(oProject), cWhereCondition, lAllProjects, aWhereParams)
        {
        }
    }
}
