/*
 * Links two monetary units with an exchange rate and an optional date and source. The rate is a
 * boxed double? in the Attributes store. The four entity references are cached in private fields,
 * registered through ObjectStore.SetInstanceAttribute when set, and resolved through
 * ObjectStore.Get when read. When a row loads, LoadValues fills only those four cached references
 * from integer ids.
 */
using Ifc.Base.IfcClasses;
using System.Data;

namespace Ifc.Base.IfcClasses {
    /// <summary>
    /// EXPRESS specification:
    /// <code>
    /// ENTITY IfcCurrencyRelationship;
    /// 	ExchangeRate	 : IfcPositiveRatioMeasure;
    /// 	RelatingMonetaryUnit	 : IfcMonetaryUnit;
    /// 	RelatedMonetaryUnit	 : IfcMonetaryUnit;
    /// 	RateDateTime	 : OPTIONAL IfcDateAndTime;
    /// 	RateSource	 : OPTIONAL IfcLibraryInformation;
    /// END_ENTITY; -- IfcCurrencyRelationship
    /// </code>
    /// </summary>
    public class IfcCurrencyRelationship : Instance {

        /// <summary>
        /// The rate is stored as a double? with no positivity check here. The stored value must be
        /// a boxed double or null.
        /// </summary>
        public IfcPositiveRatioMeasure ExchangeRate { get { return (IfcPositiveRatioMeasure)(double?)Attributes["ExchangeRate"]; } set { SetAttribute("ExchangeRate", (double?)value); } }

        /// <summary>
        /// This field is null until either the setter runs or LoadValues finds an id.
        /// RelatedMonetaryUnit, RateDateTime and RateSource are handled the same way.
        /// </summary>
        private IfcMonetaryUnit refRelatingMonetaryUnit;
        /// <summary>
        /// The setter calls ObjectStore.SetInstanceAttribute before updating the cache. The getter
        /// skips the store and returns null when nothing is cached.
        /// </summary>
        public IfcMonetaryUnit RelatingMonetaryUnit { get { if (refRelatingMonetaryUnit == null) { return null; } else return ObjectStore.Get(refRelatingMonetaryUnit); } set { ObjectStore.SetInstanceAttribute(this, "RelatingMonetaryUnit", value); refRelatingMonetaryUnit = value; } }

        private IfcMonetaryUnit refRelatedMonetaryUnit;
        public IfcMonetaryUnit RelatedMonetaryUnit { get { if (refRelatedMonetaryUnit == null) { return null; } else return ObjectStore.Get(refRelatedMonetaryUnit); } set { ObjectStore.SetInstanceAttribute(this, "RelatedMonetaryUnit", value); refRelatedMonetaryUnit = value; } }

        private IfcDateAndTime refRateDateTime;
        public IfcDateAndTime RateDateTime { get { if (refRateDateTime == null) { return null; } else return ObjectStore.Get(refRateDateTime); } set { ObjectStore.SetInstanceAttribute(this, "RateDateTime", value); refRateDateTime = value; } }

        private IfcLibraryInformation refRateSource;
        public IfcLibraryInformation RateSource { get { if (refRateSource == null) { return null; } else return ObjectStore.Get(refRateSource); } set { ObjectStore.SetInstanceAttribute(this, "RateSource", value); refRateSource = value; } }

        /// <summary>
        /// The class derives straight from Instance and this loader has no base.LoadValues call.
        /// The class's own data that this loader reads is just the four reference columns;
        /// ExchangeRate is not read from the row here.
        /// </summary>
        protected override void LoadValues(DataRow row) {
            // Each column is a nullable long. A null column leaves its field unchanged, and a
            // present id is narrowed to int before the store lookup.
            var temp0 = row.Field<long?>("RelatingMonetaryUnit");
            if (temp0.HasValue) { refRelatingMonetaryUnit = ObjectStore.Get<IfcMonetaryUnit>((int)temp0.Value, false); }
            var temp1 = row.Field<long?>("RelatedMonetaryUnit");
            if (temp1.HasValue) { refRelatedMonetaryUnit = ObjectStore.Get<IfcMonetaryUnit>((int)temp1.Value, false); }
            var temp2 = row.Field<long?>("RateDateTime");
            if (temp2.HasValue) { refRateDateTime = ObjectStore.Get<IfcDateAndTime>((int)temp2.Value, false); }
            var temp3 = row.Field<long?>("RateSource");
            if (temp3.HasValue) { refRateSource = ObjectStore.Get<IfcLibraryInformation>((int)temp3.Value, false); }
        }
	}
}
