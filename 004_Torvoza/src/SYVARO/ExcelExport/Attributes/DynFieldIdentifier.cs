/*
 * Identifies one dynamic field by four integers so that attribute definitions and data rows can be
 * compared and used as dictionary keys. An identifier is built either from an attribute
 * definition's string id or from a row's flag, group, element and field columns.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;


namespace SYVARO.ExcelExport.Attributes
{
    public class DynFieldIdentifier
    {
        private readonly int flagNo;
        private readonly int groupNo;
        private readonly int groupElementNo;
        private readonly int fieldNo;

        private DynFieldIdentifier(int flagNo, int groupNo, int groupElementNo, int fieldNo)
        {
            this.flagNo = flagNo;
            this.groupNo = groupNo;
            this.groupElementNo = groupElementNo;
            this.fieldNo = fieldNo;

        }

        public static DynFieldIdentifier FromAttribute(RelatedDbAttributeDefinitionProxy attribute)
        {
            try
            {
                // Takes the last four underscore-separated parts in reverse: "x_1_2_3_4" gives
                // [4,3,2,1], so flag 1, group 2, element 3, field 4. Fewer than four parts, or a
                // non-numeric part, throws; the catch below turns that into null.
                List<int> ids = attribute.StringId.Split('_').Reverse().Take(4).Select(x => Convert.ToInt32(x)).ToList();

                return new DynFieldIdentifier(ids[3], ids[2], ids[1], ids[0]);
            }
            catch (Exception)
            {
                return null;
            }
        }
        public static DynFieldIdentifier FromRow(DataRow row)
        {
            // A DBNull or non-numeric cell throws a FormatException here, and it is not caught.
            return new DynFieldIdentifier(Convert.ToInt32(row["flag_no"].ToString()), 
                                          Convert.ToInt32(row["group_no"].ToString()),
                                          Convert.ToInt32(row["group_element_no"].ToString()),
                                          Convert.ToInt32(row["field_no"].ToString()));

        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is DynFieldIdentifier)) return false;

            var item = obj as DynFieldIdentifier;

            return (item.flagNo == flagNo && item.groupElementNo == groupElementNo && item.groupNo == groupNo && item.fieldNo == fieldNo);
        }
        public override int GetHashCode()
        {
            // Equal identifiers always give equal products, since Equals compares the same four
            // fields; any zero field makes the hash 0.
            return fieldNo*flagNo*groupElementNo*groupNo;
        }

    }
}
