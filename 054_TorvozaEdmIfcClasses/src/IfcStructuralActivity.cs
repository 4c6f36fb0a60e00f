/*
 * Loads the data shared by structural activities: the GlobalOrLocal enum, a lazily resolved
 * applied load, and the inverse link to the relation that assigns the activity to a structural
 * item. LoadValues stores only references. Both getters go back to ObjectStore each time they are
 * read and return null when the row held no id.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public abstract partial class IfcStructuralActivity : IfcProduct
    #region Properties

    {
        public IfcGlobalOrLocalEnum GlobalOrLocal
        {
			get;
			private set;
        }
		private EdmUnknown refAppliedLoad;
		public IfcStructuralLoad AppliedLoad
		{
			get
			{
				if (refAppliedLoad == null)
				    return null;

				return ObjectStore.Get<IfcStructuralLoad>(refAppliedLoad);
			}
		}
		/// <summary>
		/// Filled at load time by the two-argument ObjectStore.Get with false; the getter passes
		/// this object back to ObjectStore.Get instead of returning it directly.
		/// </summary>
		private EdmAggregate<IfcRelConnectsStructuralActivity> invAggRefAssignedToStructuralItem;
		public IfcRelConnectsStructuralActivity AssignedToStructuralItem
		{
			get
			{
				if (invAggRefAssignedToStructuralItem == null)
					return null;

				var invAggCol = ObjectStore.Get<EdmAggregate<IfcRelConnectsStructuralActivity>>(invAggRefAssignedToStructuralItem);
				// Only the first entry of the inverse aggregate is exposed. An empty aggregate
				// gives null, the same as a missing link, and any later entries cannot be reached
				// through this property.
				if (invAggCol.Count > 0)
					return invAggCol[0];
				else
					return null;
			}
		}
    #endregion //Properties
        protected override void LoadValues(DataRow row)
        #region LoadValues

        {
            base.LoadValues(row);

            var EnumGlobalOrLocal = row.Field<string>("GlobalOrLocal");
            if (!string.IsNullOrEmpty(EnumGlobalOrLocal))
            {
                this.GlobalOrLocal = (IfcGlobalOrLocalEnum)Enum.Parse(typeof(IfcGlobalOrLocalEnum), EnumGlobalOrLocal);
            }
            var RefAppliedLoad = row.Field<int?>("AppliedLoad");
            if (RefAppliedLoad != null)
            {
                this.refAppliedLoad = new EdmUnknown(RefAppliedLoad.Value);
            }
            var RefAssignedToStructuralItem = row.Field<int?>("AssignedToStructuralItem");
            if (RefAssignedToStructuralItem != null)
            {
                this.invAggRefAssignedToStructuralItem = ObjectStore.Get<EdmAggregate<IfcRelConnectsStructuralActivity>>(RefAssignedToStructuralItem.Value, false);
            }
        }
    #endregion //LoadValues
    }
}
