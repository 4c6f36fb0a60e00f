/*
 * Maps a covering element, whose PredefinedType is optional, together with two inverse
 * relationship sets. The inverse sets are filled only by LoadValues from row ids and read back
 * through ObjectStore.Get. They have no setters, so code outside this class can't assign them.
 */
using Ifc.Base.IfcClasses;
using System;
using System.Data;

namespace Ifc.Base.IfcClasses {
    /// <summary>
    /// EXPRESS specification:
    /// <code>
    /// ENTITY IfcCovering
    ///  SUBTYPE OF (IfcBuildingElement);
    /// 	PredefinedType	 : OPTIONAL IfcCoveringTypeEnum;
    /// INVERSE
    /// 	CoversSpaces	 : SET OF IfcRelCoversSpaces FOR RelatedCoverings;
    /// 	Covers	 : SET OF IfcRelCoversBldgElements FOR RelatingCovering;
    /// END_ENTITY; -- IfcCovering
    /// </code>
    /// </summary>
    public class IfcCovering : IfcBuildingElement {

        /// <summary>
        /// Unlike the type-level classes, this property is nullable. A missing, empty or unknown
        /// name returns null rather than a default member.
        /// </summary>
        public IfcCoveringTypeEnum? PredefinedType { get { object val = Attributes["PredefinedType"]; if (val is string && !string.IsNullOrEmpty((string)val) && Enum.IsDefined(typeof(IfcCoveringTypeEnum), val)) { return (IfcCoveringTypeEnum)Enum.Parse(typeof(IfcCoveringTypeEnum), (string)val); } else if (val is IfcCoveringTypeEnum) { return (IfcCoveringTypeEnum)val; } else return default(IfcCoveringTypeEnum?);; } set { SetAttribute("PredefinedType", value); } }

        /// <summary>
        /// The two inverse fields remain null unless the matching column carries an id.
        /// </summary>
        private Aggregate<IfcRelCoversSpaces> invAggCoversSpaces;
        private Aggregate<IfcRelCoversBldgElements> invAggCovers;
        /// <summary>
        /// The getter returns null when the row had no CoversSpaces id. Otherwise the cached
        /// aggregate is passed to ObjectStore.Get.
        /// </summary>
        public Aggregate<IfcRelCoversSpaces> CoversSpaces { get { if (invAggCoversSpaces == null) { return null; } else return ObjectStore.Get(invAggCoversSpaces); } }

        public Aggregate<IfcRelCoversBldgElements> Covers { get { if (invAggCovers == null) { return null; } else return ObjectStore.Get(invAggCovers); } }

        protected override void LoadValues(DataRow row) {
            base.LoadValues(row);
            // Each inverse column is checked independently, so one of them can be set while the
            // other stays null.
            var temp0 = row.Field<long?>("CoversSpaces");
            if (temp0.HasValue) { invAggCoversSpaces = ObjectStore.Get<Aggregate<IfcRelCoversSpaces>>((int)temp0.Value, false); }
            var temp1 = row.Field<long?>("Covers");
            if (temp1.HasValue) { invAggCovers = ObjectStore.Get<Aggregate<IfcRelCoversBldgElements>>((int)temp1.Value, false); }
        }
	}
}
