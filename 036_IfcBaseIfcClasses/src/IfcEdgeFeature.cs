/*
 * An abstract base that adds one positive length, FeatureLength, kept in the inherited Attributes
 * table as a double. It has no instances of its own.
 */
using IfcCommon;
using Ifc.Base;
using Ifc.Base.IfcBasicMeasureTypes;
using Ifc.Base.IfcSelectTypes;
using Ifc.Base.IfcResourceTypes;
using Ifc.Base.IfcAttributeTypes;


namespace Ifc.Base.IfcClasses {
public abstract class IfcEdgeFeature : IfcFeatureElementSubtraction {
   public IfcPositiveLengthMeasure  FeatureLength {
      get { return (IfcPositiveLengthMeasure)(double?)Attributes["FeatureLength"]; }
      set { SetAttribute<double?>("FeatureLength", value); }
   }
}
}
