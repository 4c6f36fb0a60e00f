/*
 * Reads a linear action's ProjectedOrTrue value after the inherited action columns, parsing the
 * stored name into IfcProjectedOrTrueLengthEnum.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public partial class IfcStructuralLinearAction : IfcStructuralAction
    #region Properties

    {
        public IfcProjectedOrTrueLengthEnum ProjectedOrTrue
        {
			get;
			private set;
        }
    #endregion //Properties
        protected override void LoadValues(DataRow row)
        #region LoadValues

        {
            base.LoadValues(row);

            var EnumProjectedOrTrue = row.Field<string>("ProjectedOrTrue");
            // An empty cell keeps the enum default; an unknown name throws ArgumentException from
            // Enum.Parse.
            if (!string.IsNullOrEmpty(EnumProjectedOrTrue))
            {
                this.ProjectedOrTrue = (IfcProjectedOrTrueLengthEnum)Enum.Parse(typeof(IfcProjectedOrTrueLengthEnum), EnumProjectedOrTrue);
            }
        }
    #endregion //LoadValues
    }
}
