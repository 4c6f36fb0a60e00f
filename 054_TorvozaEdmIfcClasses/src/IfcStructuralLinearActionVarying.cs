/*
 * Extends a linear action with a shape aspect for the varying load's location and an aggregate of
 * subsequent applied loads. Both links are looked up through ObjectStore.Get with false while the
 * row is read, and handed to ObjectStore.Get again on each property read. The inherited
 * AppliedLoad is loaded by IfcStructuralActivity through the base chain.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public partial class IfcStructuralLinearActionVarying : IfcStructuralLinearAction
    #region Properties

    {
		/// <summary>
		/// Holds the looked-up shape aspect, not a raw id; it stays null when the column is DBNull,
		/// and the getter then returns null.
		/// </summary>
		private IfcShapeAspect refVaryingAppliedLoadLocation;
		public IfcShapeAspect VaryingAppliedLoadLocation
		{
			get
			{
				if (refVaryingAppliedLoadLocation == null)
				    return null;

				return ObjectStore.Get<IfcShapeAspect>(refVaryingAppliedLoadLocation);
			}
		}
		/// <summary>
		/// May be null when the column is empty, or an aggregate with zero entries; callers reading
		/// SubsequentAppliedLoads must check both.
		/// </summary>
		private EdmAggregate<IfcStructuralLoad> aggSubsequentAppliedLoads;
		public EdmAggregate<IfcStructuralLoad> SubsequentAppliedLoads
		{
			get
			{
				if (aggSubsequentAppliedLoads == null)
				    return null;

				return ObjectStore.Get<EdmAggregate<IfcStructuralLoad>>(aggSubsequentAppliedLoads);
			}
		}
    #endregion //Properties
        protected override void LoadValues(DataRow row)
        #region LoadValues

        {
            base.LoadValues(row);

            var RefVaryingAppliedLoadLocation = row.Field<int?>("VaryingAppliedLoadLocation");
            if (RefVaryingAppliedLoadLocation != null)
            {
                this.refVaryingAppliedLoadLocation = ObjectStore.Get<IfcShapeAspect>(RefVaryingAppliedLoadLocation.Value, false);
            }
            var RefSubsequentAppliedLoads = row.Field<int?>("SubsequentAppliedLoads");
            if (RefSubsequentAppliedLoads != null)
            {
                this.aggSubsequentAppliedLoads = ObjectStore.Get<EdmAggregate<IfcStructuralLoad>>(RefSubsequentAppliedLoads.Value, false);
            }
        }
    #endregion //LoadValues
    }
}
