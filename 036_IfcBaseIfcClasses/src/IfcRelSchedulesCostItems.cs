/*
 * A control assignment type with no members of its own. Everything comes from
 * IfcRelAssignsToControl.
 */
using System.Xml.Serialization;


namespace Ifc.Base.IfcClasses
{
    public class IfcRelSchedulesCostItems: IfcRelAssignsToControl
    {

        #region Inverse Attributes

        #endregion

        #region Explicit Attributes

        #endregion

    }

}
