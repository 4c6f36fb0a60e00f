/*
 * Builds the admin tree of tender and main groups as TenderGroupWithInclude items. Query returns
 * only T and M rows, ordered by depth, parent and number, with an include flag. Create turns one
 * row into an item, loads it from the same row and copies the flag.
 */
using Vo.Library;
using Vulcan.VO;
using Vulcan;
using Vulcan.Internal;
using Library;
using Languages;
using static VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes
{
    public class TenderGroupAdminLevelItemFactory : LevelItemFactory
    {
        public override LevelItem Create(SQLQuery oQuery, Project oProject){
            // With no query there is no row to build from, so null is returned.
            if (Empty(__Usual.op_Implicit(oQuery)))
                return null;
            TenderGroupWithInclude oTG = new TenderGroupWithInclude(oQuery.FieldGetByName("id"), AllTrim(AsString(oQuery.FieldGetByName("name"))), oProject);
            oTG.Load(oQuery);
            oTG.Include = global::Library.Functions.FromDBToLogic( oQuery.FieldGetByName("include"));
            return oTG;
        }

        public override string Query {
            get
            {
                // The first placeholder is only echoed back as projectno. The second limits map
                // rows to that username, so include is true when such a row exists.
                string str = "SELECT s.level_id as id, coalesce(parent, -1) as parent, no, name, tender_demands, tender_structure_level_depth(s.level_id) AS depth, ? AS projectno, "
+ "\ttendergroup_no(s.level_id) AS full_no, type, CASE WHEN username IS NULL THEN FALSE ELSE TRUE END as include "
                            + "FROM article_tender_structure s "
                            + "LEFT JOIN tendergroup_user_map m ON (m.level_id=s.level_id AND (username IS NULL OR username = ?)) "
                            + "WHERE (type = 'T' OR type = 'M') ORDER BY depth, parent, no";
    return str;
            }
        }
    }
}
