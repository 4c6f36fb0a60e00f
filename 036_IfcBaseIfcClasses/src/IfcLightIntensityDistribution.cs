/*
 * Intensity distribution made of a curve kind, kept in the Attributes table, and an ordered
 * aggregate of IfcLightDistributionData samples cached as a store reference. The curve kind goes
 * through the same string-or-enum decoding used by the type classes. The sample list is written to
 * ObjectStore before it is cached, and it is re-resolved through ObjectStore.Get on each read.
 */
namespace Ifc.Base.IfcClasses
{
	using System;

	using System.Data;

	public class IfcLightIntensityDistribution : Instance , IfcLightDistributionDataSourceSelect
	{
		#region Declarations
		private Aggregate<IfcLightDistributionData> aggDistributionData;	// IfcLightDistributionData
		#endregion Declarations


		#region Attributes
		public IfcLightDistributionCurveEnum LightDistributionCurve // : IfcLightDistributionCurveEnum
		{
			get
			{
				object val = Attributes["LightDistributionCurve"];

				// Enum.IsDefined checks string names case-sensitively. For example, a stored
				// "type_a" is rejected, and the getter returns TYPE_A only by falling through to
				// the default.
				if((val is string) && (!string.IsNullOrEmpty((string)val)) && Enum.IsDefined(typeof(IfcLightDistributionCurveEnum), val))
					return (IfcLightDistributionCurveEnum)Enum.Parse(typeof(IfcLightDistributionCurveEnum), (string) val);
				else if(val is IfcLightDistributionCurveEnum)
					return (IfcLightDistributionCurveEnum)val;

				return IfcLightDistributionCurveEnum.TYPE_A;
			}
			set 
			{ 
				SetAttribute<IfcLightDistributionCurveEnum>("LightDistributionCurve", value);
			}
		}
		public Aggregate<IfcLightDistributionData> DistributionData  // LIST[0:?] OF IfcLightDistributionData
		{
			get 
			{
				return aggDistributionData  == null ? null : ObjectStore.Get<Aggregate<IfcLightDistributionData>>(aggDistributionData);
			}
			set
			{
				base.ObjectStore.SetAggregateAttribute<IfcLightDistributionData>(this, "DistributionData", value);
				this.aggDistributionData = value;
			}
		}
		#endregion Attributes



		protected override void LoadValues(DataRow row)
		{
			// A null DistributionData column leaves aggDistributionData null, so the getter
			// returns null rather than an empty list.
			long? lngDistributionData = row.Field<long?>("DistributionData");			
 
			if (lngDistributionData.HasValue)
			{
				aggDistributionData = ObjectStore.Get<Aggregate<IfcLightDistributionData>>((int) lngDistributionData, false, null);			
			}
		}
		public IfcLightIntensityDistribution():base()
		{
				
		}
	} 
}
