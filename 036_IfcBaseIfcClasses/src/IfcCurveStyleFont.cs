/*
 * Describes a named curve font made of a set of patterns. The name lives in the Attributes store.
 * The pattern aggregate is a cached reference that is registered and resolved through ObjectStore,
 * and LoadValues fills it from the row.
 */
using Ifc.Base.IfcClasses;
using System.Data;

namespace Ifc.Base.IfcClasses {
    /// <summary>
    /// EXPRESS specification:
    /// <code>
    /// ENTITY IfcCurveStyleFont;
    /// 	Name	 : OPTIONAL IfcLabel;
    /// 	PatternList	 : SET[1:?] OF IfcCurveStyleFontPattern;
    /// END_ENTITY; -- IfcCurveStyleFont
    /// </code>
    /// </summary>
    public class IfcCurveStyleFont : Instance, IfcCurveStyleFontSelect {

        /// <summary>
        /// The stored value must be a string or null, because it is cast to string before being
        /// converted to IfcLabel.
        /// </summary>
        public IfcLabel Name { get { return (IfcLabel)(string)Attributes["Name"]; } set { SetAttribute("Name", (string)value); } }

        private Aggregate<IfcCurveStyleFontPattern> aggPatternList;
        /// <summary>
        /// The getter returns null when no aggregate was loaded or set. The setter registers the
        /// aggregate with ObjectStore before caching it.
        /// </summary>
        public Aggregate<IfcCurveStyleFontPattern> PatternList { get { if (aggPatternList == null) { return null; } else return ObjectStore.Get(aggPatternList); } set { ObjectStore.SetAggregateAttribute(this, "PatternList", value); aggPatternList = value; } }

        /// <summary>
        /// The class derives from Instance, and this loader reads only the PatternList column with
        /// no base call. A null column leaves the aggregate null.
        /// </summary>
        protected override void LoadValues(DataRow row) {
            var temp0 = row.Field<long?>("PatternList");
            if (temp0.HasValue) { aggPatternList = ObjectStore.Get<Aggregate<IfcCurveStyleFontPattern>>((int)temp0.Value, false); }
        }
	}
}
