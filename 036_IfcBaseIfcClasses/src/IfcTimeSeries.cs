/*
 * Abstract base holding name, description, start and end times, two enum attributes with
 * fallbacks, a user-defined origin label and an untyped unit, all in the Attributes store. It also
 * exposes a read-only inverse list of reference relationships. Only LoadValues sets that list's
 * handle, and the getter resolves it through ObjectStore on each read.
 */
using System;
using System.Data;

namespace Ifc.Base.IfcClasses
{
	public abstract class IfcTimeSeries : Instance, IfcMetricValueSelect, IfcObjectReferenceSelect
	{
		private Aggregate<IfcTimeSeriesReferenceRelationship> invAggDocumentedBy;

		//attributes
		public IfcLabel Name
		{
			get { return (IfcLabel)(string)Attributes["Name"]; }
			set {  this.SetAttribute("Name", (string)value); }
		}

		public IfcText Description
		{
			get { return (IfcText)(string)Attributes["Description"]; }
			set {  this.SetAttribute("Description", (string)value); }
		}

		public object StartTime
		{
			get { return Attributes["StartTime"]; }
			set {  this.SetAttribute("StartTime", value); }
		}

		public object EndTime
		{
			get { return Attributes["EndTime"]; }
			set {  this.SetAttribute("EndTime", value); }
		}

		public IfcTimeSeriesDataTypeEnum TimeSeriesDataType
		{
			get 
			{
				// The getter parses an exact, case-sensitive enum name or unwraps a boxed enum.
				// Null, empty or unknown text yields CONTINUOUS, so a missing value reads the same
				// as an explicit CONTINUOUS.
				object test = Attributes["TimeSeriesDataType"];
				if (test is string && !string.IsNullOrEmpty((string)test) && Enum.IsDefined(typeof(IfcTimeSeriesDataTypeEnum),test))
					return (IfcTimeSeriesDataTypeEnum)Enum.Parse(typeof(IfcTimeSeriesDataTypeEnum), (string)test);
				if (test is IfcTimeSeriesDataTypeEnum)
					return (IfcTimeSeriesDataTypeEnum)test;
				return IfcTimeSeriesDataTypeEnum.CONTINUOUS;
			}
			set {  this.SetAttribute("TimeSeriesDataType", value); }
		}

		public IfcDataOriginEnum DataOrigin
		{
			get 
			{
				// This follows the same rule with MEASURED as the fallback. For example, lowercase
				// "measured" fails IsDefined and still returns MEASURED, but only through the
				// default.
				object test = Attributes["DataOrigin"];
				if (test is string && !string.IsNullOrEmpty((string)test) && Enum.IsDefined(typeof(IfcDataOriginEnum),test))
					return (IfcDataOriginEnum)Enum.Parse(typeof(IfcDataOriginEnum), (string)test);
				if (test is IfcDataOriginEnum)
					return (IfcDataOriginEnum)test;
				return IfcDataOriginEnum.MEASURED;
			}
			set {  this.SetAttribute("DataOrigin", value); }
		}

		public IfcLabel UserDefinedDataOrigin
		{
			get { return (IfcLabel)(string)Attributes["UserDefinedDataOrigin"]; }
			set {  this.SetAttribute("UserDefinedDataOrigin", (string)value); }
		}

		public object Unit
		{
			get { return Attributes["Unit"]; }
			set {  this.SetAttribute("Unit", value); }
		}

		//inverse attribute object property
		//IfcTimeSeriesReferenceRelationship
		public Aggregate<IfcTimeSeriesReferenceRelationship> DocumentedBy
		{
			get 
			{
				if (this.invAggDocumentedBy == null) return null;
				return ObjectStore.Get<Aggregate<IfcTimeSeriesReferenceRelationship>>((IInstance)this.invAggDocumentedBy);
			}
		}

		protected override void LoadValues(DataRow row)
		{
		    long? test;
            // The row must have this column. A DBNull value leaves the list null.
            test = row.Field<long?>("DocumentedBy");
            if (test.HasValue)
			{
				this.invAggDocumentedBy = ObjectStore.Get<Aggregate<IfcTimeSeriesReferenceRelationship>>((int)test.Value, false, null);
			}
		}

		protected IfcTimeSeries()
		{
		}
	}

}
