/*
 * Goniometric light source. Colour temperature, luminous flux, the emission source kind and a
 * distribution data source are kept in the Attributes table, while the position and colour
 * appearance are store references cached in private fields. The distribution data source is typed
 * object, so any value goes in and comes back uncast. LoadValues chains to IfcLightSource for
 * LightColour and then resolves Position and ColourAppearance. The Attributes-backed values are
 * not read in this method.
 */
namespace Ifc.Base.IfcClasses
{
	using System;

	using System.Data;

	public class IfcLightSourceGoniometric : IfcLightSource
	{
		#region Declarations
		private IfcAxis2Placement3D refPosition;	// IfcAxis2Placement3D
		private IfcColourRgb refColourAppearance;	// IfcColourRgb
		#endregion Declarations


		#region Attributes
		public IfcThermodynamicTemperatureMeasure ColourTemperature // : IfcThermodynamicTemperatureMeasure
		{
			get
			{
				return (IfcThermodynamicTemperatureMeasure) (double?) Attributes["ColourTemperature"];
			}
			set 
			{ 
				SetAttribute<double?>("ColourTemperature", (double?) value);
			}
		}
		public IfcLuminousFluxMeasure LuminousFlux // : IfcLuminousFluxMeasure
		{
			get
			{
				return (IfcLuminousFluxMeasure) (double?) Attributes["LuminousFlux"];
			}
			set 
			{ 
				SetAttribute<double?>("LuminousFlux", (double?) value);
			}
		}
		public IfcLightEmissionSourceEnum LightEmissionSource // : IfcLightEmissionSourceEnum
		{
			get
			{
				object val = Attributes["LightEmissionSource"];

				// For example, a stored "COMPACTFLUORESCENT" string parses to that member, and a
				// stored enum value is returned as is. Null or "" also gives COMPACTFLUORESCENT,
				// through the fallback.
				if((val is string) && (!string.IsNullOrEmpty((string)val)) && Enum.IsDefined(typeof(IfcLightEmissionSourceEnum), val))
					return (IfcLightEmissionSourceEnum)Enum.Parse(typeof(IfcLightEmissionSourceEnum), (string) val);
				else if(val is IfcLightEmissionSourceEnum)
					return (IfcLightEmissionSourceEnum)val;

				return IfcLightEmissionSourceEnum.COMPACTFLUORESCENT;
			}
			set 
			{ 
				SetAttribute<IfcLightEmissionSourceEnum>("LightEmissionSource", value);
			}
		}
		public object LightDistributionDataSource // : IfcLightDistributionDataSourceSelect
		{
			get
			{
				// Returned exactly as stored, so callers must test the runtime type themselves.
				return Attributes["LightDistributionDataSource"];
			}
			set 
			{ 
				SetAttribute<object>("LightDistributionDataSource", value);
			}
		}
		public IfcAxis2Placement3D Position // : IfcAxis2Placement3D
		{
			get
			{
				return refPosition == null ? null : ObjectStore.Get<IfcAxis2Placement3D>(refPosition);
			}
			set
			{
				base.ObjectStore.SetInstanceAttribute<IfcAxis2Placement3D>(this, "Position", value);
				this.refPosition = value;
			} 
		}
		public IfcColourRgb ColourAppearance // : IfcColourRgb
		{
			get
			{
				return refColourAppearance == null ? null : ObjectStore.Get<IfcColourRgb>(refColourAppearance);
			}
			set
			{
				// ColourAppearance and the inherited LightColour are separate fields, so setting
				// one leaves the other's cache unchanged.
				base.ObjectStore.SetInstanceAttribute<IfcColourRgb>(this, "ColourAppearance", value);
				this.refColourAppearance = value;
			} 
		}
		#endregion Attributes



		protected override void LoadValues(DataRow row)
		{
			// The base loader runs first, so LightColour is in place before the two local ids are
			// resolved.
			base.LoadValues(row); 
			long? lngPosition = row.Field<long?>("Position");			
 
			if (lngPosition.HasValue)
			{
				refPosition = ObjectStore.Get<IfcAxis2Placement3D>((int) lngPosition, false, null);
			
			}
 
			long? lngColourAppearance = row.Field<long?>("ColourAppearance");			
 
			if (lngColourAppearance.HasValue)
			{
				refColourAppearance = ObjectStore.Get<IfcColourRgb>((int) lngColourAppearance, false, null);
			
			}
		}
		public IfcLightSourceGoniometric():base()
		{
				
		}
	} 
}
