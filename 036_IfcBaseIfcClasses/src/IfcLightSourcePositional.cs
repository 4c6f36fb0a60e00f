/*
 * Positional light source. A radius and three attenuation factors are kept in the Attributes table
 * as doubles, and the position is a cartesian point cached as a store reference.
 * IfcLightSourceSpot derives from it, and its loader runs this one before its own.
 */
namespace Ifc.Base.IfcClasses
{
	using System.Data;

	public class IfcLightSourcePositional : IfcLightSource
	{
		#region Declarations
		private IfcCartesianPoint refPosition;	// IfcCartesianPoint
		#endregion Declarations


		#region Attributes
		public IfcPositiveLengthMeasure Radius // : OPTIONAL IfcPositiveLengthMeasure
		{
			get
			{
				return (IfcPositiveLengthMeasure) (double?) Attributes["Radius"];
			}
			set 
			{ 
				SetAttribute<double?>("Radius", (double?) value);
			}
		}
		public IfcReal ConstantAttenuation // : OPTIONAL IfcReal
		{
			get
			{
				// All three attenuation getters unbox to double? first, so each stored value must
				// be a boxed double or null. A boxed float or int throws InvalidCastException.
				return (IfcReal) (double?) Attributes["ConstantAttenuation"];
			}
			set 
			{ 
				SetAttribute<double?>("ConstantAttenuation", (double?) value);
			}
		}
		public IfcReal DistanceAttenuation // : OPTIONAL IfcReal
		{
			get
			{
				return (IfcReal) (double?) Attributes["DistanceAttenuation"];
			}
			set 
			{ 
				SetAttribute<double?>("DistanceAttenuation", (double?) value);
			}
		}
		public IfcReal QuadricAttenuation // : OPTIONAL IfcReal
		{
			get
			{
				return (IfcReal) (double?) Attributes["QuadricAttenuation"];
			}
			set 
			{ 
				SetAttribute<double?>("QuadricAttenuation", (double?) value);
			}
		}
		public IfcCartesianPoint Position // : IfcCartesianPoint
		{
			get
			{
				return refPosition == null ? null : ObjectStore.Get<IfcCartesianPoint>(refPosition);
			}
			set
			{
				base.ObjectStore.SetInstanceAttribute<IfcCartesianPoint>(this, "Position", value);
				this.refPosition = value;
			} 
		}
		#endregion Attributes



		protected override void LoadValues(DataRow row)
		{
			// Chains to IfcLightSource so LightColour is loaded before Position.
			base.LoadValues(row); 
			long? lngPosition = row.Field<long?>("Position");			
 
			if (lngPosition.HasValue)
			{
				refPosition = ObjectStore.Get<IfcCartesianPoint>((int) lngPosition, false, null);
			
			}
		}
		public IfcLightSourcePositional():base()
		{
				
		}
	} 
}
