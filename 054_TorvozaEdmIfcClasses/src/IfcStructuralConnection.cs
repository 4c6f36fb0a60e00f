/*
 * Loads what structural connections share: a boundary condition reference and the inverse
 * aggregate of member-connection relations. AppliedCondition is kept as an EdmUnknown id and
 * resolved on each read. ConnectsStructuralMembers is looked up during loading with
 * ObjectStore.Get and false. The base item's LoadValues runs first.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public abstract partial class IfcStructuralConnection : IfcStructuralItem
    #region Properties

    {
		/// <summary>
		/// Null means the AppliedCondition cell was empty; the getter then returns null without
		/// touching ObjectStore.
		/// </summary>
		private EdmUnknown refAppliedCondition;
		public IfcBoundaryCondition AppliedCondition
		{
			get
			{
				if (refAppliedCondition == null)
				    return null;

				return ObjectStore.Get<IfcBoundaryCondition>(refAppliedCondition);
			}
		}
		private EdmAggregate<IfcRelConnectsStructuralMember> invAggConnectsStructuralMembers;
		public EdmAggregate<IfcRelConnectsStructuralMember> ConnectsStructuralMembers
		{
			get
			{
				if (invAggConnectsStructuralMembers == null)
					return null;

				return ObjectStore.Get<EdmAggregate<IfcRelConnectsStructuralMember>>(invAggConnectsStructuralMembers);
			}
		}
    #endregion //Properties
        protected override void LoadValues(DataRow row)
        #region LoadValues

        {
            base.LoadValues(row);

            var RefAppliedCondition = row.Field<int?>("AppliedCondition");
            if (RefAppliedCondition != null)
            {
                this.refAppliedCondition = new EdmUnknown(RefAppliedCondition.Value);
            }
            // The whole aggregate is exposed, so callers see a missing column as null and a link
            // with no relations as an empty aggregate.
            var RefConnectsStructuralMembers = row.Field<int?>("ConnectsStructuralMembers");
            if (RefConnectsStructuralMembers != null)
            {
                this.invAggConnectsStructuralMembers = ObjectStore.Get<EdmAggregate<IfcRelConnectsStructuralMember>>(RefConnectsStructuralMembers.Value, false);
            }
        }
    #endregion //LoadValues
    }
}
