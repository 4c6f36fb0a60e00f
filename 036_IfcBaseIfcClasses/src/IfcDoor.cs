using System;
using Ifc.Base;
namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// Supertype: IfcBuildingElement
	/// </summary>
	public class IfcDoor : IfcBuildingElement
	{
		/// <summary>
		/// Instance attribute: OverallHeight
		/// Overall height
		/// </summary>
		public IfcPositiveLengthMeasure OverallHeight
		{
			get
			{
				// Stored as a nullable double; no positive check is applied on read or write here.
				return ((IfcPositiveLengthMeasure)(System.Double?)(Attributes["OverallHeight"]));
			}
			set
			{
				SetAttribute<System.Double?>("OverallHeight",(System.Double?)value);
			}
		}
		
		/// <summary>
		/// Instance attribute: OverallWidth
		/// Overall width
		/// </summary>
		public IfcPositiveLengthMeasure OverallWidth
		{
			get
			{
				return ((IfcPositiveLengthMeasure)(System.Double?)(Attributes["OverallWidth"]));
			}
			set
			{
				SetAttribute<System.Double?>("OverallWidth",(System.Double?)value);
			}
		}
	}
}
