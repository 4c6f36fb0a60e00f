/*
 * Describes a geometric representation context by dimension, precision, world coordinate system,
 * true north and its sub-contexts. The first three live in Attributes. TrueNorth is an object
 * reference kept in a field. The sub-contexts form a read-only inverse aggregate, and LoadValues
 * fills both from row ids after the base class loads.
 */
using System;
using System.Data;

namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcGeometricRepresentationContext
	public class IfcGeometricRepresentationContext : IfcRepresentationContext
	{
		public IfcDimensionCount CoordinateSpaceDimension
		{
			get	
			{
				// Unlike the measures elsewhere, the dimension passes through int? rather than
				// double?.
				return (IfcDimensionCount)(System.Nullable<int>)Attributes["CoordinateSpaceDimension"];
			}
			set	
			{
				SetAttribute<System.Nullable<int>>("CoordinateSpaceDimension",(System.Nullable<int>)value);
			}
		}

		public System.Nullable<double> Precision
		{
			get	
			{
				// Stored and returned as a plain double?, with no measure type around it.
				return (System.Nullable<double>)Attributes["Precision"];
			}
			set	
			{
				SetAttribute("Precision",value);
			}
		}

		public object WorldCoordinateSystem
		{
			get	
			{
				// Untyped: whatever object was stored under this key is returned unchanged.
				return Attributes["WorldCoordinateSystem"];
			}
			set	
			{
				SetAttribute("WorldCoordinateSystem",value);
			}
		}

		private IfcDirection refTrueNorth;

		public IfcDirection TrueNorth
		{
			get	
			{
				if(refTrueNorth == null)
				{
					return null;	
				}
				else
				{
					return ObjectStore.Get<IfcDirection>(refTrueNorth);
				}
			}
			set
			{
				ObjectStore.SetInstanceAttribute<IfcDirection>(this,"TrueNorth",value);
				refTrueNorth = value;	
			}
		}
		/// <summary>
		/// Has no setter; only LoadValues assigns it.
		/// </summary>
		private Aggregate<IfcGeometricRepresentationSubContext> invAggHasSubContexts;

		// INVERSE IfcGeometricRepresentationSubContext
		public Aggregate<IfcGeometricRepresentationSubContext> HasSubContexts
		{
			get	
			{
				if(invAggHasSubContexts == null)
				{
					return null;	
				}
				else
				{
					// The whole aggregate is returned, not just its first element.
					return ObjectStore.Get<Aggregate<IfcGeometricRepresentationSubContext>>(invAggHasSubContexts);
				}
			}
		}

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);

			long? rowValue_TrueNorth = row.Field<long?>("TrueNorth");
			if(rowValue_TrueNorth != null)
				refTrueNorth = ObjectStore.Get<IfcDirection>((long)(int)rowValue_TrueNorth);

			long? rowValue_HasSubContexts = row.Field<long?>("HasSubContexts");
			if(rowValue_HasSubContexts != null)
				invAggHasSubContexts = ObjectStore.Get<Aggregate<IfcGeometricRepresentationSubContext>>((long)(int)rowValue_HasSubContexts);
		}
	}
}
