/*
 * Spot light that extends the positional light with a concentration exponent and two angles in
 * Attributes, plus its own cached orientation reference. Its Orientation field is separate from
 * IfcLightSourceDirectional's, because this class derives from IfcLightSourcePositional.
 */
namespace Ifc.Base.IfcClasses
{
	using System.Data;

	public class IfcLightSourceSpot : IfcLightSourcePositional
	{
		#region Declarations
		private IfcDirection refOrientation;	// IfcDirection
		#endregion Declarations


		#region Attributes
		public IfcReal ConcentrationExponent // : OPTIONAL IfcReal
		{
			get
			{
				return (IfcReal) (double?) Attributes["ConcentrationExponent"];
			}
			set 
			{ 
				SetAttribute<double?>("ConcentrationExponent", (double?) value);
			}
		}
		public IfcPositivePlaneAngleMeasure SpreadAngle // : OPTIONAL IfcPositivePlaneAngleMeasure
		{
			get
			{
				// Both angle getters convert from a double? unboxed from Attributes, and the
				// setters store the converted double? as is.
				return (IfcPositivePlaneAngleMeasure) (double?) Attributes["SpreadAngle"];
			}
			set 
			{ 
				SetAttribute<double?>("SpreadAngle", (double?) value);
			}
		}
		public IfcPositivePlaneAngleMeasure BeamWidthAngle // : OPTIONAL IfcPositivePlaneAngleMeasure
		{
			get
			{
				return (IfcPositivePlaneAngleMeasure) (double?) Attributes["BeamWidthAngle"];
			}
			set 
			{ 
				SetAttribute<double?>("BeamWidthAngle", (double?) value);
			}
		}
		public IfcDirection Orientation // : IfcDirection
		{
			get
			{
				return refOrientation == null ? null : ObjectStore.Get<IfcDirection>(refOrientation);
			}
			set
			{
				base.ObjectStore.SetInstanceAttribute<IfcDirection>(this, "Orientation", value);
				this.refOrientation = value;
			} 
		}
		#endregion Attributes



		protected override void LoadValues(DataRow row)
		{
			// This call runs IfcLightSourcePositional.LoadValues, which in turn runs
			// IfcLightSource.LoadValues. As a result, LightColour and then Position are resolved
			// from the same row before Orientation below.
			base.LoadValues(row); 
			long? lngOrientation = row.Field<long?>("Orientation");			
 
			if (lngOrientation.HasValue)
			{
				refOrientation = ObjectStore.Get<IfcDirection>((int) lngOrientation, false, null);
			
			}
		}
		public IfcLightSourceSpot():base()
		{
				
		}
	} 
}
