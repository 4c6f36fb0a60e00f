using Vulcan;

namespace Vo.ProjectLibrary
{
    /// <summary>
    /// The room choose dialogs' search tab (held nowhere; its VO Init, which set the search manager
    /// from these values, is lost like the other windows'): the choose-dialog search window in the
    /// form the room choose dialogs create it (owner, project, where condition, all projects, where
    /// parameters, multiple choice).
    /// </summary>
    public class RoomSearchWindow : DBItemChooseDialogSearchWindow
    {
        public RoomSearchWindow(__Usual oOwner, Torvoza.Galtenix.Classes.Project oProject, string cWhereCondition, bool lAllProjects, __Array aWhereParams, bool lMultiple)
            : base(oOwner, __Usual.op_Implicit(oProject), cWhereCondition, lAllProjects, aWhereParams, lMultiple)
        {
            this.oProject = oProject;
        }
    }
}
