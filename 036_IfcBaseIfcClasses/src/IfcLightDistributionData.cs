/*
 * One sample set of a light distribution: a main plane angle kept in Attributes, plus two ordered
 * aggregates of secondary angles and intensity values held as cached references. Aggregate setters
 * register the list with ObjectStore.SetAggregateAttribute before caching it. Getters resolve the
 * cached aggregate through ObjectStore.Get.
 */
namespace Ifc.Base.IfcClasses
{
	using System.Data;

	public class IfcLightDistributionData : Instance  
	{
		#region Declarations
		private Aggregate<IfcPlaneAngleMeasure> aggSecondaryPlaneAngle;	// IfcPlaneAngleMeasure
		private Aggregate<IfcLuminousIntensityDistributionMeasure> aggLuminousIntensity;	// IfcLuminousIntensityDistributionMeasure
		#endregion Declarations


		#region Attributes
		public IfcPlaneAngleMeasure MainPlaneAngle // : IfcPlaneAngleMeasure
		{
			get
			{
				// Unboxing to double? turns a stored null into null before the conversion. A value
				// boxed as any type other than double throws InvalidCastException.
				return (IfcPlaneAngleMeasure) (double?) Attributes["MainPlaneAngle"];
			}
			set 
			{ 
				SetAttribute<double?>("MainPlaneAngle", (double?) value);
			}
		}
		public Aggregate<IfcPlaneAngleMeasure> SecondaryPlaneAngle  // LIST[0:?] OF IfcPlaneAngleMeasure
		{
			get 
			{
				return aggSecondaryPlaneAngle  == null ? null : ObjectStore.Get<Aggregate<IfcPlaneAngleMeasure>>(aggSecondaryPlaneAngle);
			}
			set
			{
				base.ObjectStore.SetAggregateAttribute<IfcPlaneAngleMeasure>(this, "SecondaryPlaneAngle", value);
				this.aggSecondaryPlaneAngle = value;
			}
		}
		public Aggregate<IfcLuminousIntensityDistributionMeasure> LuminousIntensity  // LIST[0:?] OF IfcLuminousIntensityDistributionMeasure
		{
			get 
			{
				return aggLuminousIntensity  == null ? null : ObjectStore.Get<Aggregate<IfcLuminousIntensityDistributionMeasure>>(aggLuminousIntensity);
			}
			set
			{
				base.ObjectStore.SetAggregateAttribute<IfcLuminousIntensityDistributionMeasure>(this, "LuminousIntensity", value);
				this.aggLuminousIntensity = value;
			}
		}
		#endregion Attributes



		protected override void LoadValues(DataRow row)
		{
			// Only the two aggregate ids are read from the row; MainPlaneAngle is not touched
			// here. A null column leaves its field as it was, so that getter returns null rather
			// than an empty list.
			long? lngSecondaryPlaneAngle = row.Field<long?>("SecondaryPlaneAngle");			
 
			if (lngSecondaryPlaneAngle.HasValue)
			{
				aggSecondaryPlaneAngle = ObjectStore.Get<Aggregate<IfcPlaneAngleMeasure>>((int) lngSecondaryPlaneAngle, false, null);			
			}
			long? lngLuminousIntensity = row.Field<long?>("LuminousIntensity");			
 
			if (lngLuminousIntensity.HasValue)
			{
				aggLuminousIntensity = ObjectStore.Get<Aggregate<IfcLuminousIntensityDistributionMeasure>>((int) lngLuminousIntensity, false, null);			
			}
		}
		public IfcLightDistributionData():base()
		{
				
		}
	} 
}
