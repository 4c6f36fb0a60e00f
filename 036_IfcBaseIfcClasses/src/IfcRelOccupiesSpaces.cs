/*
 * An actor assignment type with no members of its own. All of its behavior comes from
 * IfcRelAssignsToActor.
 */
using System.Xml.Serialization;


namespace Ifc.Base.IfcClasses
{
    public class IfcRelOccupiesSpaces : IfcRelAssignsToActor
    {

        #region Inverse Attributes

        #endregion

        #region Explicit Attributes

        #endregion

    }

}
