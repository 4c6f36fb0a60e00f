/*
 * Loads what structural actions add to an activity: a nullable DestabilizingLoad flag and the id
 * of the reaction that caused the action. That id is resolved through ObjectStore only when
 * CausedBy is read.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public abstract partial class IfcStructuralAction : IfcStructuralActivity
    #region Properties

    {
        public bool? DestabilizingLoad
        {
			get;
			private set;
        }
		private EdmUnknown refCausedBy;
		public IfcStructuralReaction CausedBy
		{
			get
			{
				if (refCausedBy == null)
				    return null;

				return ObjectStore.Get<IfcStructuralReaction>(refCausedBy);
			}
		}
    #endregion //Properties
        protected override void LoadValues(DataRow row)
        #region LoadValues

        {
            base.LoadValues(row);

            this.DestabilizingLoad = row.Field<bool?>("DestabilizingLoad");
            // A DBNull id leaves refCausedBy null, so CausedBy returns null without calling
            // ObjectStore.
            var RefCausedBy = row.Field<int?>("CausedBy");
            if (RefCausedBy != null)
            {
                this.refCausedBy = new EdmUnknown(RefCausedBy.Value);
            }
        }
    #endregion //LoadValues
    }
}
