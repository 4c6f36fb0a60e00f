/*
 * Holds slippage lengths along X, Y and Z for a structural connection condition. Each is kept as a
 * nullable double in the Attributes map and converted to IfcLengthMeasure on read.
 */
using Ifc.Base;
using Ifc.Base.IfcClasses;


namespace Ifc.Base.IfcClasses
{
    public class IfcSlippageConnectionCondition : IfcStructuralConnectionCondition
    {
	public IfcLengthMeasure SlippageX {
        	get{
        		// A null attribute unboxes to a null double?; a boxed non-double throws.
        		return (IfcLengthMeasure) (double?) this.Attributes["SlippageX"];
        	}
        	set{
        	    this.SetAttribute<double?>("SlippageX", (double?)value);
        	}
        }
	public IfcLengthMeasure SlippageY {
        	get{
        		return (IfcLengthMeasure) (double?) this.Attributes["SlippageY"];
        	}
        	set{
        	    this.SetAttribute<double?>("SlippageY", (double?)value);
        	}
        }
	public IfcLengthMeasure SlippageZ {
        	get{
        		return (IfcLengthMeasure) (double?) this.Attributes["SlippageZ"];
        	}
        	set{
        	    this.SetAttribute<double?>("SlippageZ", (double?)value);
        	}
        }

    }
}
