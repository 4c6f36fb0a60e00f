/*
 * Reads a space type's PredefinedType from a DataRow after the base type has loaded its columns,
 * parsing the stored name into IfcSpaceTypeEnum.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public partial class IfcSpaceType : IfcSpatialStructureElementType
    #region Properties

    {
        public IfcSpaceTypeEnum PredefinedType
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
            // An empty cell keeps the enum default; an unknown name makes Enum.Parse throw.
            if (!string.IsNullOrEmpty(EnumPredefinedType))
            {
                this.PredefinedType = (IfcSpaceTypeEnum)Enum.Parse(typeof(IfcSpaceTypeEnum), EnumPredefinedType);
            }
        }
    #endregion //LoadValues
    }
}
