/*
 * A nesting relationship that adds nothing to IfcRelDecomposes. All of its attributes and loading
 * are inherited.
 */
using System.Xml.Serialization;


namespace Ifc.Base.IfcClasses
{
    public class IfcRelNests : IfcRelDecomposes
    {

        #region Inverse Attributes

        #endregion

        #region Explicit Attributes

        #endregion

    }

}
