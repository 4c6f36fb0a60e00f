/*
 * Loads a stair's ShapeType after the building element's columns, parsing the stored name into
 * IfcStairTypeEnum.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public partial class IfcStair : IfcBuildingElement
    #region Properties

    {
        public IfcStairTypeEnum ShapeType
        {
			get;
			private set;
        }
    #endregion //Properties
        protected override void LoadValues(DataRow row)
        #region LoadValues

        {
            base.LoadValues(row);

            var EnumShapeType = row.Field<string>("ShapeType");
            // Parsing is skipped for an empty cell, so ShapeType keeps its default; an
            // unrecognised name throws.
            if (!string.IsNullOrEmpty(EnumShapeType))
            {
                this.ShapeType = (IfcStairTypeEnum)Enum.Parse(typeof(IfcStairTypeEnum), EnumShapeType);
            }
        }
    #endregion //LoadValues
    }
}
