/*
 * Load step for structural items, which also implement IfcStructuralActivityAssignmentSelect.
 * After the product columns it reads the id of the inverse aggregate of activity relations. That
 * aggregate is fetched with ObjectStore.Get and false during loading and passed back to
 * ObjectStore.Get on each read.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public abstract partial class IfcStructuralItem : IfcProduct, Torvoza.Edm.IfcClasses.IfcStructuralActivityAssignmentSelect
    #region Properties

    {
		private EdmAggregate<IfcRelConnectsStructuralActivity> invAggAssignedStructuralActivity;
		public EdmAggregate<IfcRelConnectsStructuralActivity> AssignedStructuralActivity
		{
			get
			{
				if (invAggAssignedStructuralActivity == null)
					return null;

				return ObjectStore.Get<EdmAggregate<IfcRelConnectsStructuralActivity>>(invAggAssignedStructuralActivity);
			}
		}
    #endregion //Properties
        protected override void LoadValues(DataRow row)
        #region LoadValues

        {
            base.LoadValues(row);

            // IfcStructuralMember and IfcStructuralConnection reach this through base.LoadValues
            // before they read their own links.
            var RefAssignedStructuralActivity = row.Field<int?>("AssignedStructuralActivity");
            if (RefAssignedStructuralActivity != null)
            {
                this.invAggAssignedStructuralActivity = ObjectStore.Get<EdmAggregate<IfcRelConnectsStructuralActivity>>(RefAssignedStructuralActivity.Value, false);
            }
        }
    #endregion //LoadValues
    }
}
