/*
 * Declares a reinforcing element subtype that adds no attributes or behaviour.
 */
namespace Ifc.Base.IfcClasses
{
	public class IfcTendonAnchor : IfcReinforcingElement
	{
	}
} // namespace Ifc.Base.IfcClasses
