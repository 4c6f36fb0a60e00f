using System;
using System.Reflection;
using Ifc.Base;
namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// Supertype: IfcTerminatorSymbol
	/// </summary>
	public class IfcDimensionCurveTerminator : IfcTerminatorSymbol
	{
		/// <summary>
		/// Instance attribute: Role
		/// Specifies the semantic for the dimension curve terminator.
		/// </summary>
		public IfcDimensionExtentUsage Role
		{
			get
			{
				object val = Attributes["Role"];
				// An unset or unrecognised Role reads as ORIGIN, so a stored ORIGIN and a missing
				// value look the same to callers.
				if ((val is string)&&!string.IsNullOrEmpty((string)val)&&Enum.IsDefined(typeof(IfcDimensionExtentUsage),val))
				    return ((IfcDimensionExtentUsage)Enum.Parse(typeof(IfcDimensionExtentUsage),(string)val));
				else if (val is IfcDimensionExtentUsage) return (IfcDimensionExtentUsage)val;
				else return IfcDimensionExtentUsage.ORIGIN;
			}
			set
			{
				SetAttribute<IfcDimensionExtentUsage>("Role",value);
			}
		}
	}
}
