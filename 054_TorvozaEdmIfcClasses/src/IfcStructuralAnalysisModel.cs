/*
 * Loads a structural analysis model: its PredefinedType enum, the placement of its 2D plane, and
 * the aggregates of load groups and result groups. Each link here is looked up through
 * ObjectStore.Get with false while the row is read, and the stored object is then passed through
 * ObjectStore.Get again on every property read. An empty id column leaves the field null, and the
 * property then returns null.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public partial class IfcStructuralAnalysisModel : IfcSystem
    #region Properties

    {
        public IfcAnalysisModelTypeEnum PredefinedType
        {
			get;
			private set;
        }
		/// <summary>
		/// Holds the looked-up placement object itself, not a row id; the getter returns null when
		/// the OrientationOf2DPlane column was empty.
		/// </summary>
		private IfcAxis2Placement3D refOrientationOf2DPlane;
		public IfcAxis2Placement3D OrientationOf2DPlane
		{
			get
			{
				if (refOrientationOf2DPlane == null)
				    return null;

				return ObjectStore.Get<IfcAxis2Placement3D>(refOrientationOf2DPlane);
			}
		}
		/// <summary>
		/// LoadedBy and HasResults return the whole aggregate, which may hold no entries, so
		/// callers must handle both null and an empty aggregate.
		/// </summary>
		private EdmAggregate<IfcStructuralLoadGroup> aggLoadedBy;
		public EdmAggregate<IfcStructuralLoadGroup> LoadedBy
		{
			get
			{
				if (aggLoadedBy == null)
				    return null;

				return ObjectStore.Get<EdmAggregate<IfcStructuralLoadGroup>>(aggLoadedBy);
			}
		}
		private EdmAggregate<IfcStructuralResultGroup> aggHasResults;
		public EdmAggregate<IfcStructuralResultGroup> HasResults
		{
			get
			{
				if (aggHasResults == null)
				    return null;

				return ObjectStore.Get<EdmAggregate<IfcStructuralResultGroup>>(aggHasResults);
			}
		}
    #endregion //Properties
        protected override void LoadValues(DataRow row)
        #region LoadValues

        {
            base.LoadValues(row);

            var EnumPredefinedType = row.Field<string>("PredefinedType");
            if (!string.IsNullOrEmpty(EnumPredefinedType))
            {
                this.PredefinedType = (IfcAnalysisModelTypeEnum)Enum.Parse(typeof(IfcAnalysisModelTypeEnum), EnumPredefinedType);
            }
            // The column holds an integer id; a DBNull cell yields null and skips the lookup
            // entirely.
            var RefOrientationOf2DPlane = row.Field<int?>("OrientationOf2DPlane");
            if (RefOrientationOf2DPlane != null)
            {
                this.refOrientationOf2DPlane = ObjectStore.Get<IfcAxis2Placement3D>(RefOrientationOf2DPlane.Value, false);
            }
            var RefLoadedBy = row.Field<int?>("LoadedBy");
            if (RefLoadedBy != null)
            {
                this.aggLoadedBy = ObjectStore.Get<EdmAggregate<IfcStructuralLoadGroup>>(RefLoadedBy.Value, false);
            }
            var RefHasResults = row.Field<int?>("HasResults");
            if (RefHasResults != null)
            {
                this.aggHasResults = ObjectStore.Get<EdmAggregate<IfcStructuralResultGroup>>(RefHasResults.Value, false);
            }
        }
    #endregion //LoadValues
    }
}
