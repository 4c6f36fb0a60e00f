/*
 * Builds parameterised UPDATE statements that renumber a moved group, group element or field
 * together with its parent numbers in a given table. Each subclass sets the SQL and a string
 * parameter list whose order matches the ? placeholders: first the new numbers for SET, then the
 * old ones for WHERE.
 */
using System;
using System.Collections.Generic;

namespace Domain.DynGui
{
    public abstract class MovedDynDataCache
    {
        public IList<String> UpdateSqlQueryParams { get; protected set; }
        public String UpdateSqlQuery { get; protected set; }
    }

    public class MovedGroup : MovedDynDataCache
    {
        public MovedGroup(GroupCache group, FlagCache oldFlag, FlagCache newFlag, string oldGroupNo, string tableName)
        {
            // The table name is joined into the SQL text; only the values go as parameters.
            // Example: group 3 of flag 1 moved to flag 2 as group 5 gives parameters 2, 5, 1, 3.
            this.UpdateSqlQuery = "UPDATE " + tableName + " SET flag_no=?, group_no=? WHERE flag_no=? AND group_no=?";
            this.UpdateSqlQueryParams = new List<string>(new string[] { newFlag.FlagNo, group.GroupNo, oldFlag.FlagNo, oldGroupNo });
        }
    }

    public class MovedGroupElement : MovedDynDataCache
    {
        public MovedGroupElement(GroupElementCache groupElement, GroupCache oldGroup, GroupCache newGroup, string oldGroupElementNo, string tableName)
        {
            this.UpdateSqlQuery = "UPDATE " + tableName + " SET flag_no=?, group_no=?, group_element_no=? WHERE flag_no=? AND group_no=? AND group_element_no=?";
            // Old and new flag numbers are read through each group's Flag, and the element's
            // current number is the new one.
            this.UpdateSqlQueryParams = new List<string>(new string[] { newGroup.Flag.FlagNo, newGroup.GroupNo, groupElement.GroupElementNo, oldGroup.Flag.FlagNo, oldGroup.GroupNo, oldGroupElementNo });
        }
    }

    public class MovedField : MovedDynDataCache
    {
        public MovedField(FieldCache field, GroupElementCache oldGroupElement, GroupElementCache newGroupElement, string oldFieldNo, string tableName)
        {
            this.UpdateSqlQuery = "UPDATE " + tableName + " SET flag_no=?, group_no=?, group_element_no=?, field_no=? WHERE flag_no=? AND group_no=? AND group_element_no=? AND field_no=?";
            // Flag and group numbers are reached through each group element's Group and its Flag,
            // giving eight parameters in placeholder order.
            this.UpdateSqlQueryParams = new List<string>(new string[] { newGroupElement.Group.Flag.FlagNo, newGroupElement.Group.GroupNo, newGroupElement.GroupElementNo, field.FieldNo, oldGroupElement.Group.Flag.FlagNo, oldGroupElement.Group.GroupNo, oldGroupElement.GroupElementNo, oldFieldNo });
        }
    }
}
