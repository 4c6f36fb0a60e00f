/*
 * Loads a structural curve member's PredefinedType after the member's own links, parsing the
 * stored name into IfcStructuralCurveTypeEnum.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public partial class IfcStructuralCurveMember : IfcStructuralMember
    #region Properties

    {
        public IfcStructuralCurveTypeEnum PredefinedType
        {
			get;
			private set;
        }
    #endregion //Properties
        protected override void LoadValues(DataRow row)
        #region LoadValues

        {
            base.LoadValues(row);

            var EnumPredefinedType = row.Field<string>("PredefinedType");
            // An empty cell keeps the enum default; text that is not a member name makes
            // Enum.Parse throw ArgumentException.
            if (!string.IsNullOrEmpty(EnumPredefinedType))
            {
                this.PredefinedType = (IfcStructuralCurveTypeEnum)Enum.Parse(typeof(IfcStructuralCurveTypeEnum), EnumPredefinedType);
            }
        }
    #endregion //LoadValues
    }
}
