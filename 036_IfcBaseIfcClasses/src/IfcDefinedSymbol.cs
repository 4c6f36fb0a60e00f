/*
 * Pairs a symbol definition with a 2D transformation. The definition is an untyped select value in
 * the Attributes store. The target is kept as an Unknown id and resolved through
 * ObjectStore.Get<IfcCartesianTransformationOperator2D> whenever it is read.
 */
using Ifc.Base.IfcClasses;
using System.Data;

namespace Ifc.Base.IfcClasses {
    /// <summary>
    /// EXPRESS specification:
    /// <code>
    /// ENTITY IfcDefinedSymbol
    ///  SUBTYPE OF (IfcGeometricRepresentationItem);
    /// 	Definition	 : IfcDefinedSymbolSelect;
    /// 	Target	 : IfcCartesianTransformationOperator2D;
    /// END_ENTITY; -- IfcDefinedSymbol
    /// </code>
    /// </summary>
    public class IfcDefinedSymbol : IfcGeometricRepresentationItem {

        /// <summary>
        /// Select-typed values come back as an untyped object, so callers must check the runtime
        /// type.
        /// </summary>
        public object Definition { get { return Attributes["Definition"]; } set { SetAttribute("Definition", value); } }

        /// <summary>
        /// The field holds only an id in an Unknown, not a typed reference.
        /// </summary>
        private Unknown refTarget;
        /// <summary>
        /// The setter builds the Unknown from the long returned by SetInstanceAttribute, narrowed
        /// to int.
        /// </summary>
        public IfcCartesianTransformationOperator2D Target { get { if (refTarget == null) { return null; } else return ObjectStore.Get<IfcCartesianTransformationOperator2D>(refTarget); } set { long temp = ObjectStore.SetInstanceAttribute(this, "Target", value); refTarget = new Unknown((int)temp); } }

        /// <summary>
        /// The base class loads first, and then the Target id is wrapped without a store lookup; a
        /// null column leaves refTarget null.
        /// </summary>
        protected override void LoadValues(DataRow row) {
            base.LoadValues(row);
            var temp0 = row.Field<long?>("Target");
            if (temp0.HasValue) { refTarget = new Unknown((int)temp0.Value); }
        }
	}
}
