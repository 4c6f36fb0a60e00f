/*
 * Abstract base for light sources. A name and two normalised intensities live in the Attributes
 * table, while the light colour is a store reference cached in refLightColour. The shown
 * subclasses extend LoadValues and call base.LoadValues first, which is how LightColour gets
 * restored along with their own references.
 */
namespace Ifc.Base.IfcClasses
{
	using System.Data;

	public abstract class IfcLightSource : IfcGeometricRepresentationItem
	{
		#region Declarations
		private IfcColourRgb refLightColour;	// IfcColourRgb
		#endregion Declarations


		#region Attributes
		public IfcLabel Name // : OPTIONAL IfcLabel
		{
			get
			{
				return (IfcLabel) (string) Attributes["Name"];
			}
			set 
			{ 
				SetAttribute<string>("Name", (string) value);
			}
		}
		public IfcNormalisedRatioMeasure AmbientIntensity // : IfcNormalisedRatioMeasure
		{
			get
			{
				// Both intensity getters unbox to double? before converting, so an unset entry
				// yields null at the unboxing step. A value boxed as another numeric type throws.
				return (IfcNormalisedRatioMeasure) (double?) Attributes["AmbientIntensity"];
			}
			set 
			{ 
				SetAttribute<double?>("AmbientIntensity", (double?) value);
			}
		}
		public IfcNormalisedRatioMeasure Intensity // : IfcNormalisedRatioMeasure
		{
			get
			{
				return (IfcNormalisedRatioMeasure) (double?) Attributes["Intensity"];
			}
			set 
			{ 
				SetAttribute<double?>("Intensity", (double?) value);
			}
		}
		public IfcColourRgb LightColour // : IfcColourRgb
		{
			get
			{
				return refLightColour == null ? null : ObjectStore.Get<IfcColourRgb>(refLightColour);
			}
			set
			{
				base.ObjectStore.SetInstanceAttribute<IfcColourRgb>(this, "LightColour", value);
				this.refLightColour = value;
			} 
		}
		#endregion Attributes



		protected override void LoadValues(DataRow row)
		{
			// The inherited loader runs before the colour id column is resolved.
			base.LoadValues(row); 
			long? lngLightColour = row.Field<long?>("LightColour");			
 
			if (lngLightColour.HasValue)
			{
				refLightColour = ObjectStore.Get<IfcColourRgb>((int) lngLightColour, false, null);
			
			}
		}
	} 
}
