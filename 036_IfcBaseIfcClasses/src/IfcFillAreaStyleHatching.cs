/*
 * Describes a hatching fill by a line angle, a curve style and two reference points. The angle
 * lives in the inherited Attributes map. The three references are kept as object fields, which
 * LoadValues fills from row ids after the base class loads. Getters resolve each field through
 * ObjectStore, and setters write to the store before updating the field. LoadValues never touches
 * the angle, which is read straight from Attributes by its key.
 */
using System;
using System.Data;

namespace Ifc.Base.IfcClasses
{
	// TYPE IfcHatchLineDistanceSelect = SELECT (IfcPositiveLengthMeasure, IfcParameterValue);
	
	// ENTITY IfcFillAreaStyleHatching
	public class IfcFillAreaStyleHatching : IfcGeometricRepresentationItem, IfcFillStyleSelect
	{
		/// <summary>
		/// Null until a setter runs or LoadValues finds a non-null HatchLineAppearance column.
		/// </summary>
		private IfcCurveStyle refHatchLineAppearance;

		public IfcPlaneAngleMeasure HatchLineAngle
		{
			get	
			{
				// The getter and setter must use the same key "HatchLineAngle"; the value passes
				// through double? in both directions.
				return (IfcPlaneAngleMeasure)(System.Nullable<double>)Attributes["HatchLineAngle"];
			}
			set	
			{
				SetAttribute<System.Nullable<double>>("HatchLineAngle",(System.Nullable<double>)value);
			}
		}

		public IfcCurveStyle HatchLineAppearance
		{
			get	
			{
				if(refHatchLineAppearance == null)
				{
					return null;	
				}
				else
				{
					return ObjectStore.Get<IfcCurveStyle>(refHatchLineAppearance);
				}
			}
			set
			{
				// The store call comes first, so a throw leaves refHatchLineAppearance unchanged.
				ObjectStore.SetInstanceAttribute<IfcCurveStyle>(this,"HatchLineAppearance",value);
				refHatchLineAppearance = value;	
			}
		}
		private IfcCartesianPoint refPointOfReferenceHatchLine;

		public IfcCartesianPoint PointOfReferenceHatchLine
		{
			get	
			{
				if(refPointOfReferenceHatchLine == null)
				{
					return null;	
				}
				else
				{
					return ObjectStore.Get<IfcCartesianPoint>(refPointOfReferenceHatchLine);
				}
			}
			set
			{
				ObjectStore.SetInstanceAttribute<IfcCartesianPoint>(this,"PointOfReferenceHatchLine",value);
				refPointOfReferenceHatchLine = value;	
			}
		}
		private IfcCartesianPoint refPatternStart;

		public IfcCartesianPoint PatternStart
		{
			get	
			{
				if(refPatternStart == null)
				{
					return null;	
				}
				else
				{
					return ObjectStore.Get<IfcCartesianPoint>(refPatternStart);
				}
			}
			set
			{
				ObjectStore.SetInstanceAttribute<IfcCartesianPoint>(this,"PatternStart",value);
				refPatternStart = value;	
			}
		}

		protected override void LoadValues(DataRow row)
		{
			// The base columns load first, so the base class's state is ready before these
			// references are resolved.
			base.LoadValues(row);

			long? rowValue_HatchLineAppearance = row.Field<long?>("HatchLineAppearance");
			if(rowValue_HatchLineAppearance != null)
				refHatchLineAppearance = ObjectStore.Get<IfcCurveStyle>((long)(int)rowValue_HatchLineAppearance);

			long? rowValue_PointOfReferenceHatchLine = row.Field<long?>("PointOfReferenceHatchLine");
			if(rowValue_PointOfReferenceHatchLine != null)
				refPointOfReferenceHatchLine = ObjectStore.Get<IfcCartesianPoint>((long)(int)rowValue_PointOfReferenceHatchLine);

			long? rowValue_PatternStart = row.Field<long?>("PatternStart");
			if(rowValue_PatternStart != null)
				refPatternStart = ObjectStore.Get<IfcCartesianPoint>((long)(int)rowValue_PatternStart);
		}

	}
}
