/*
 * Maps a predefined type and seven numeric measures onto the inherited Attributes store, with no
 * fields or load logic of its own.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public class IfcTendon : IfcReinforcingElement
	{

		//attributes
		public IfcTendonTypeEnum PredefinedType
		{
			get 
			{
				// The stored value may be a name string or a boxed enum. A string is parsed only
				// when Enum.IsDefined matches it exactly, and that match is case-sensitive.
				// "STRAND" parses, but "strand", an empty string, null or any other type falls
				// through to the STRAND default, so bad text never throws here.
				object test = Attributes["PredefinedType"];
				if (test is string && !string.IsNullOrEmpty((string)test) && Enum.IsDefined(typeof(IfcTendonTypeEnum),test))
					return (IfcTendonTypeEnum)Enum.Parse(typeof(IfcTendonTypeEnum), (string)test);
				if (test is IfcTendonTypeEnum)
					return (IfcTendonTypeEnum)test;
				return IfcTendonTypeEnum.STRAND; 			
			}
			set {  this.SetAttribute("PredefinedType", value); }
		}

		public IfcPositiveLengthMeasure NominalDiameter
		{
			// Unboxing to double? needs the stored object to be a boxed double or null. A boxed
			// int, float or decimal throws InvalidCastException, and the same holds for every
			// measure below.
			get { return (IfcPositiveLengthMeasure)(double?)Attributes["NominalDiameter"]; }
			set {  this.SetAttribute("NominalDiameter", (double?)value); }
		}

		public IfcAreaMeasure CrossSectionArea
		{
			get { return (IfcAreaMeasure)(double?)Attributes["CrossSectionArea"]; }
			set {  this.SetAttribute("CrossSectionArea", (double?)value); }
		}

		public IfcForceMeasure TensionForce
		{
			get { return (IfcForceMeasure)(double?)Attributes["TensionForce"]; }
			set {  this.SetAttribute("TensionForce", (double?)value); }
		}

		public IfcPressureMeasure PreStress
		{
			get { return (IfcPressureMeasure)(double?)Attributes["PreStress"]; }
			set {  this.SetAttribute("PreStress", (double?)value); }
		}

		public IfcNormalisedRatioMeasure FrictionCoefficient
		{
			get { return (IfcNormalisedRatioMeasure)(double?)Attributes["FrictionCoefficient"]; }
			set {  this.SetAttribute("FrictionCoefficient", (double?)value); }
		}

		public IfcPositiveLengthMeasure AnchorageSlip
		{
			get { return (IfcPositiveLengthMeasure)(double?)Attributes["AnchorageSlip"]; }
			set {  this.SetAttribute("AnchorageSlip", (double?)value); }
		}

		public IfcPositiveLengthMeasure MinCurvatureRadius
		{
			get { return (IfcPositiveLengthMeasure)(double?)Attributes["MinCurvatureRadius"]; }
			set {  this.SetAttribute("MinCurvatureRadius", (double?)value); }
		}

	}
} // namespace Ifc.Base.IfcClasses
