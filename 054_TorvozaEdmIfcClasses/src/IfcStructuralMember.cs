/*
 * Loads the two inverse aggregates that structural members add to a structural item: relations to
 * building elements and relations to connections. Each id is looked up with ObjectStore.Get and
 * false during loading, and the stored aggregate is passed through ObjectStore.Get again whenever
 * its property is read.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public abstract partial class IfcStructuralMember : IfcStructuralItem
    #region Properties

    {
		private EdmAggregate<IfcRelConnectsStructuralElement> invAggReferencesElement;
		public EdmAggregate<IfcRelConnectsStructuralElement> ReferencesElement
		{
			get
			{
				if (invAggReferencesElement == null)
					return null;

				return ObjectStore.Get<EdmAggregate<IfcRelConnectsStructuralElement>>(invAggReferencesElement);
			}
		}
		/// <summary>
		/// Stays null when the ConnectedBy column is empty, and ConnectedBy then returns null
		/// instead of an empty aggregate.
		/// </summary>
		private EdmAggregate<IfcRelConnectsStructuralMember> invAggConnectedBy;
		public EdmAggregate<IfcRelConnectsStructuralMember> ConnectedBy
		{
			get
			{
				if (invAggConnectedBy == null)
					return null;

				return ObjectStore.Get<EdmAggregate<IfcRelConnectsStructuralMember>>(invAggConnectedBy);
			}
		}
    #endregion //Properties
        protected override void LoadValues(DataRow row)
        #region LoadValues

        {
            base.LoadValues(row);

            // The inherited AssignedStructuralActivity link has already been read by
            // base.LoadValues before this point.
            var RefReferencesElement = row.Field<int?>("ReferencesElement");
            if (RefReferencesElement != null)
            {
                this.invAggReferencesElement = ObjectStore.Get<EdmAggregate<IfcRelConnectsStructuralElement>>(RefReferencesElement.Value, false);
            }
            var RefConnectedBy = row.Field<int?>("ConnectedBy");
            if (RefConnectedBy != null)
            {
                this.invAggConnectedBy = ObjectStore.Get<EdmAggregate<IfcRelConnectsStructuralMember>>(RefConnectedBy.Value, false);
            }
        }
    #endregion //LoadValues
    }
}
