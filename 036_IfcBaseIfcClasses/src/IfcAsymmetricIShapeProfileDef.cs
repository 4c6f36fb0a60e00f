using System.Linq;
using System.Runtime.CompilerServices;

namespace Ifc.Base.IfcClasses
{
    ///<summary>
    ///<para>
    ///The I-shape profile type is derived from the parameterized profile type. The I-shape profile is identical to a W-shape for the structural sciences. 
    ///</para> 
    /// HISTORY moved in IFC4 from common resource to geometry resource
    ///<para>
    ///Remarks: The profile is defined by its defining bounding box dimensions only. All other dimensions are optional. If required other profiles than the I-shape should be used (e.g. C-shape, U-shape, etc.).
    ///</para>
    ///</summary>
    public class IfcAsymmetricIShapeProfileDef : IfcIShapeProfileDef
    {
        /// <summary>
        /// <para>
        /// If the flanges are of varying width use this attribute to indicate the top flange (road) width.
        /// </para> 
        /// </summary>
        public IfcPositiveLengthMeasure TopFlangeWidth { get { return (IfcPositiveLengthMeasure)(double?)Attributes["TopFlangeWidth"]; } set { SetAttribute(@"TopFlangeWidth", (double?)value); } }

        /// <summary>
        /// <para>
        /// If the flanges are of varying thickness use this attribute to indicate the top flange (road) thickness. If TopFlangeThickness is not specified, then FlangeThickness is assumed.
        /// </para> 
        /// </summary>
        public IfcPositiveLengthMeasure TopFlangeThickness { get { return (IfcPositiveLengthMeasure)(double?)Attributes["TopFlangeThickness"]; } set { SetAttribute(@"TopFlangeThickness", (double?)value); } }

        /// <summary>
        /// <para>
        /// If the flanges are of varying slope use this attribute to indicate the top flange (road) fillet radius.
        /// </para> 
        /// </summary>
        public IfcPositiveLengthMeasure TopFlangeFilletRadius { get { return (IfcPositiveLengthMeasure)(double?)Attributes["TopFlangeFilletRadius"]; } set { SetAttribute(@"TopFlangeFilletRadius", (double?)value); } }

        /// <summary>
        /// <para>
        /// This must be specified for structural profile properties module, which requires a valid center of gravity within the prescribed bounding box. This is the Vertical position of the center of gravity measured from the interior of the bottom flange. This measurement must be positioned with respect to the eccentricity provided in the lateral direction.
        /// </para> 
        /// </summary>
        public IfcPositiveLengthMeasure CentreOfGravityInY { get { return (IfcPositiveLengthMeasure)(double?)Attributes["CentreOfGravityInY"]; } set { SetAttribute(@"CentreOfGravityInY", (double?)value); } }
    }
}
