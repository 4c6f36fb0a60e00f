/*
 * Abstract loader for work control objects, run after the control values. It reads labels, two
 * time measures, a control type enum and a creators aggregate from a data row. IfcWorkPlan and
 * IfcWorkSchedule use it unchanged.
 */
using System;
using System.Data;
using Microsoft.SqlServer.Server;
using Acme.Edm.EdmClasses;
using Acme.Edm.IfcGuids;

namespace Torvoza.Edm.IfcClasses {
    public abstract class IfcWorkControl : IfcControl {
	    #region Attributes
	    public IfcIdentifier Identifier { get; private set; }
	    public IfcLabel Purpose { get; private set; }
	    public IfcTimeMeasure Duration { get; private set; }
	    public IfcTimeMeasure TotalFloat { get; private set; }
	    public IfcWorkControlTypeEnum WorkControlType { get; private set; }
	    public IfcLabel UserDefinedControlType { get; private set; }
	    private EdmAggregate<IfcPerson> aggCreators;
	    public EdmAggregate<IfcPerson> Creators { get { return aggCreators == null ? null : ObjectStore.Get<EdmAggregate<IfcPerson>>((IEdmInstance)aggCreators); } }
	    #endregion
	    
	    protected override void LoadValues(DataRow row) {
	        base.LoadValues(row);
	        // The string columns are cast to the identifier and label types with no null check, so
	        // they are reassigned on every load.
	        Identifier = (IfcIdentifier)row.Field<string>("Identifier");
	        Purpose = (IfcLabel)row.Field<string>("Purpose");
	        Duration = (IfcTimeMeasure)row.Field<decimal?>("Duration");
	        TotalFloat = (IfcTimeMeasure)row.Field<decimal?>("TotalFloat");
	        // WorkControlType is parsed only for non-empty text. Otherwise it keeps the enum's
	        // zero member on a new instance.
	        string e_WorkControlType = row.Field<string>("WorkControlType");
	        if (!String.IsNullOrEmpty(e_WorkControlType)) {
	            WorkControlType = (IfcWorkControlTypeEnum)Enum.Parse(typeof(IfcWorkControlTypeEnum), e_WorkControlType);
	        }
	        UserDefinedControlType = (IfcLabel)row.Field<string>("UserDefinedControlType");
	        // Creators keeps the object ObjectStore.Get returns for this integer and is looked up
	        // again on each read. A null column makes Creators return null.
	        int? e_Creators = row.Field<int?>("Creators");
	        if (e_Creators.HasValue) {
	            aggCreators = ObjectStore.Get<EdmAggregate<IfcPerson>>(e_Creators.Value, false);
	        }
	    }
	}
}
