/*
 * Links two monetary units with an exchange rate, the date and time of the rate, and its source.
 * It derives directly from EdmInstance, so LoadValues has no base call. It reads the rate as
 * decimal?, then for each of the four reference columns looks up the integer id in ObjectStore
 * with false and keeps the returned object. Each property later passes its stored object back to
 * ObjectStore.Get and returns null when the column was DBNull. The references are resolved
 * independently, so any subset of them may be present.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System;
    using System.Data;
    
    /// <summary>
    /// IfcCurrencyRelationship
    /// </summary>
    public class IfcCurrencyRelationship : EdmInstance
    {
        #region attributes

        /// <summary>
        /// ExchangeRate
        /// </summary>
        public IfcPositiveRatioMeasure ExchangeRate { get; private set; }

        #endregion

        #region inverse attributes

        #endregion

        #region entity referneces

        /// <summary>
        /// reference to RelatingMonetaryUnit
        /// </summary>
        private IfcMonetaryUnit refRelatingMonetaryUnit;

        /// <summary>
        /// reference to RelatedMonetaryUnit
        /// </summary>
        private IfcMonetaryUnit refRelatedMonetaryUnit;

        /// <summary>
        /// reference to RateDateTime
        /// </summary>
        private IfcDateAndTime refRateDateTime;

        /// <summary>
        /// reference to RateSource
        /// </summary>
        private IfcLibraryInformation refRateSource;

        #endregion

        #region entity refernece access

        /// <summary>
        /// RelatingMonetaryUnit
        /// </summary>
        public IfcMonetaryUnit RelatingMonetaryUnit { 
            get
            {
                // The same null guard appears in all four accessors: a null field means the column
                // held no id, and ObjectStore is not consulted.
                if (this.refRelatingMonetaryUnit == null)
                    return null;
                return ObjectStore.Get<IfcMonetaryUnit>(this.refRelatingMonetaryUnit);
            }
        }

        /// <summary>
        /// RelatedMonetaryUnit
        /// </summary>
        public IfcMonetaryUnit RelatedMonetaryUnit { 
            get
            {
                if (this.refRelatedMonetaryUnit == null)
                    return null;
                return ObjectStore.Get<IfcMonetaryUnit>(this.refRelatedMonetaryUnit);
            }
        }

        /// <summary>
        /// RateDateTime
        /// </summary>
        public IfcDateAndTime RateDateTime { 
            get
            {
                if (this.refRateDateTime == null)
                    return null;
                return ObjectStore.Get<IfcDateAndTime>(this.refRateDateTime);
            }
        }

        /// <summary>
        /// RateSource
        /// </summary>
        public IfcLibraryInformation RateSource { 
            get
            {
                if (this.refRateSource == null)
                    return null;
                return ObjectStore.Get<IfcLibraryInformation>(this.refRateSource);
            }
        }

        #endregion

        #region entity loading

        protected override void LoadValues(DataRow row)
        {
            // ExchangeRate converts from decimal? to IfcPositiveRatioMeasure. A DBNull cell
            // arrives as null, and this method adds no positivity check.
            this.ExchangeRate = row.Field<System.Decimal?>("ExchangeRate");  
            // An id column must hold an int or DBNull. Field<int?> throws InvalidCastException for
            // any other stored type, which aborts loading before the remaining references are
            // read.
            int? i_RelatingMonetaryUnit = row.Field< int?>("RelatingMonetaryUnit");  
            if (i_RelatingMonetaryUnit.HasValue)
            {        
                this.refRelatingMonetaryUnit = ObjectStore.Get<IfcMonetaryUnit>(i_RelatingMonetaryUnit.Value, false);       
            }        
            // Goes through the same lookup as RelatingMonetaryUnit but into a separate field, so
            // swapping the two column names here would swap which unit each property returns.
            int? i_RelatedMonetaryUnit = row.Field< int?>("RelatedMonetaryUnit");  
            if (i_RelatedMonetaryUnit.HasValue)
            {        
                this.refRelatedMonetaryUnit = ObjectStore.Get<IfcMonetaryUnit>(i_RelatedMonetaryUnit.Value, false);       
            }        
            int? i_RateDateTime = row.Field< int?>("RateDateTime");  
            if (i_RateDateTime.HasValue)
            {        
                this.refRateDateTime = ObjectStore.Get<IfcDateAndTime>(i_RateDateTime.Value, false);       
            }        
            int? i_RateSource = row.Field< int?>("RateSource");  
            if (i_RateSource.HasValue)
            {        
                this.refRateSource = ObjectStore.Get<IfcLibraryInformation>(i_RateSource.Value, false);       
            }        
        }

        #endregion        
    }
}
