/*
 * Ambient light source that adds nothing to IfcLightSource's attributes or loading.
 */
namespace Ifc.Base.IfcClasses
{
	public class IfcLightSourceAmbient : IfcLightSource
	{ 

		public IfcLightSourceAmbient():base()
		{
				
		}
	} 
}
