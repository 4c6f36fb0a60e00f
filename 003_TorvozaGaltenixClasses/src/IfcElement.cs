/*
 * Element node that only forwards its id, name and project to the base class.
 */
using Vulcan;

using Vo.Library;


namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// IfcElement - IfcType IfcElement
    /// </summary>
    public class IfcElement: IfcRoot
    {
        public IfcElement(int nId, string cName, Project oProject) : base(nId, cName, oProject)
        {

        }


    }
}
