/*
 * Field value stored per project in table function_program_data_project. InitializeSettings
 * accepts only an item that _CheckItem matches against ROOMLEVELTOPITEM, then keys rows by
 * project_no set to that item's Number; for any other item it returns without changing the key
 * settings.
 */
using Domain.DynGui;
using Vo.Library;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    public class ProjectFieldData : DynamicFieldDataNoDeleteOnEmpty
    {
        public ProjectFieldData(SQLQuery oQuery, Project oProject, DBItem oItem) : base(oQuery, oProject, oItem, oProject.FunctionProgramWindowCache)
        {
        }

        public ProjectFieldData(FieldCache oFC, Project oProject, DBItem oItem) : base(oFC, oProject, oItem)
        {
        }

        public override void InitializeSettings(DBItem oItem)
        {
            if (!_CheckItem(oItem, new __Symbol("ROOMLEVELTOPITEM")))
            {
                return;
            }

            RoomLevelTopItem oRLTI = (RoomLevelTopItem)oItem;

            aIdParams = new __Array(new __Usual[] { (__Usual)"project_no" });
            aIdValues = new __Array(new __Usual[] { (__Usual)oRLTI.Number });

            cDataTable = "function_program_data_project";
        }
    }
}
