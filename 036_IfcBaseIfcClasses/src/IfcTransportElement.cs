/*
 * Stores an optional operation type, a mass capacity and a count capacity in the inherited
 * Attributes store.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public class IfcTransportElement : IfcElement
	{

		//attributes
		public IfcTransportElementTypeEnum? OperationType
		{
			get 
			{
				// This getter has no default. Unmatched text, null or values of other types all
				// give null, so callers can tell a missing value from a real one.
				object test = Attributes["OperationType"];
				if (test is string && !string.IsNullOrEmpty((string)test) && Enum.IsDefined(typeof(IfcTransportElementTypeEnum),test))
					return (IfcTransportElementTypeEnum)Enum.Parse(typeof(IfcTransportElementTypeEnum), (string)test);
				if (test is IfcTransportElementTypeEnum)
					return (IfcTransportElementTypeEnum)test;
				return null;
			}
			set {  this.SetAttribute("OperationType", value); }
		}

		public IfcMassMeasure CapacityByWeight
		{
			get { return (IfcMassMeasure)(double?)Attributes["CapacityByWeight"]; }
			set {  this.SetAttribute("CapacityByWeight", (double?)value); }
		}

		public IfcCountMeasure CapacityByNumber
		{
			// The count unboxes to int?, so a stored boxed long or double throws
			// InvalidCastException.
			get { return (IfcCountMeasure)(int?)Attributes["CapacityByNumber"]; }
			set {  this.SetAttribute("CapacityByNumber", (int?)value); }
		}

	}
} // namespace Ifc.Base.IfcClasses
