using Ifc.Base.IfcClasses;

namespace Ifc.Base.IfcClasses {
    /// <summary>
    /// EXPRESS specification:
    /// <code>
    /// ENTITY IfcCsgSolid
    ///  SUBTYPE OF (IfcSolidModel);
    /// 	TreeRootExpression	 : IfcCsgSelect;
    /// END_ENTITY; -- IfcCsgSolid
    /// </code>
    /// </summary>
    public class IfcCsgSolid : IfcSolidModel {

        /// <summary>
        /// The select is stored untyped; it may hold any member of IfcCsgSelect.
        /// </summary>
        public object TreeRootExpression { get { return Attributes["TreeRootExpression"]; } set { SetAttribute("TreeRootExpression", value); } }
	}
}
