/*
 * Loads a project's own field values from function_program_data_project joined with
 * function_program_field. Each row becomes a ProjectFieldData whose item is a RoomLevelTopItem
 * built from the project, not the manager's current item. When the base class holds a limit
 * element, Get narrows the query to that element's flag, group and element.
 */
using Vo.Library;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
    public class ProjectFieldDataManager : FieldDataManagerWithGroupElementLimit
    {
        public ProjectFieldDataManager(Project oProject)
            : base(oProject)
        {
        }

        public override bool MarkElements
        {
            get { return false; }
        }

        public override DynamicFieldData Create(SQLQuery oQuery)
        {
            // The item is a new RoomLevelTopItem with ID 0 and the project's name, and the new
            // field data goes through _Append before it is returned.
            return _Append(new ProjectFieldData(oQuery, this.oProject, new RoomLevelTopItem(0, this.oProject.Name, this.oProject)));
        }

        public override DynamicFieldData Create(FieldCache oFieldCache)
        {
            return _Append(new ProjectFieldData(oFieldCache, this.oProject, new RoomLevelTopItem(0, this.oProject.Name, this.oProject)));
        }

        public override Vulcan.__Array Get(string cFlagNo)
        {
            Vulcan.__Array aReturn = null;
            Project oP = this.oProject;
            string cSql = "";
            cSql = "SELECT d.*, f.type FROM function_program_data_project d NATURAL JOIN function_program_field f WHERE project_no=? ";
            // The parameters follow the placeholders. With no limit element there is only the
            // project number. With one there are four values (number, flag, group, element), which
            // match the AND clause added below.
            Vulcan.__Array aParams = VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)this.oLimitToElement))
                ? new Vulcan.__Array(oP.Number)
                : new Vulcan.__Array(oP.Number, this.oLimitToElement.Group.Flag.FlagNo,
                    this.oLimitToElement.Group.GroupNo, this.oLimitToElement.GroupElementNo);
            cSql += this.oLimitToElement == null ? "" : " AND flag_no=? AND group_no=? AND group_element_no=? ";
            cSql += "ORDER BY flag_no, group_no, group_element_no, field_no";

            aReturn = this._Get(cFlagNo, cSql, aParams);
            return aReturn;
        }
    }
}
