/*
 * Storey node of the spatial structure; it passes all constructor values to its base and overrides
 * only the localized type text.
 */
using Vulcan;

using Vo.Library;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Geschoss - IFCType BuildingStorey
    /// </summary>
    public class IfcBuildingStorey : IfcSpatialStructureElement
    {
        public IfcBuildingStorey(int     nID,
            string  cGUID,
            int     nParentID,
            string  cName,
            string  cDescription,
            string  cLongName,
            Project oProject)
            : base(nID, cGUID, nParentID, cName, cDescription, cLongName, oProject)
        {
        }

        /// <summary>
        /// Lowered and appended to the edit and delete entries of the container context menu.
        /// </summary>
        public override string TypeText
        {
            get { return Language.Language.GetLang("LANG_STOREY"); }
        }
    }
}
