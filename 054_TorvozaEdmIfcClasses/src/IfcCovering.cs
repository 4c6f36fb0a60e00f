/*
 * Extends a building element with a predefined covering type and two inverse aggregates: one of
 * space relations and one of building-element relations. LoadValues fills the base attributes,
 * parses the type text, then looks up each aggregate id in ObjectStore and keeps the returned
 * object. The CoversSpaces and Covers properties hand those objects back to ObjectStore.Get on
 * each read.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System;
    using System.Data;
    
    /// <summary>
    /// IfcCovering
    /// </summary>
    public class IfcCovering : IfcBuildingElement
    {
        #region attributes

        /// <summary>
        /// PredefinedType
        /// </summary>
        public IfcCoveringTypeEnum PredefinedType { get; private set; }

        /// <summary>
        /// aggregate of CoversSpaces
        /// </summary>
        private EdmAggregate<IfcRelCoversSpaces> invAggCoversSpaces;

        /// <summary>
        /// aggregate of Covers
        /// </summary>
        private EdmAggregate<IfcRelCoversBldgElements> invAggCovers;

        #endregion

        #region inverse attributes

        /// <summary>
        /// CoversSpaces
        /// </summary>
        public EdmAggregate<IfcRelCoversSpaces> CoversSpaces  { 
            get
            {
                // Null here means the CoversSpaces column was DBNull when the row was loaded, so
                // no store lookup is attempted.
                if (this.invAggCoversSpaces == null)
                    return null;
                return ObjectStore.Get<EdmAggregate<IfcRelCoversSpaces>>(this.invAggCoversSpaces);
            }
        }

        /// <summary>
        /// Covers
        /// </summary>
        public EdmAggregate<IfcRelCoversBldgElements> Covers  { 
            get
            {
                if (this.invAggCovers == null)
                    return null;
                return ObjectStore.Get<EdmAggregate<IfcRelCoversBldgElements>>(this.invAggCovers);
            }
        }

        #endregion

        #region entity referneces

        #endregion

        #region entity refernece access

        #endregion

        #region entity loading

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            string s_PredefinedType = row.Field<string>("PredefinedType");
            // Only non-empty text is parsed. An unrecognised name makes Enum.Parse throw, and the
            // two aggregate columns after it are then not read.
            if (! string.IsNullOrEmpty(s_PredefinedType))
                this.PredefinedType = (IfcCoveringTypeEnum) Enum.Parse(typeof(IfcCoveringTypeEnum), s_PredefinedType);
            int? i_CoversSpaces = row.Field< int?>("CoversSpaces");  
            if (i_CoversSpaces.HasValue)
            {        
                this.invAggCoversSpaces = ObjectStore.Get<EdmAggregate<IfcRelCoversSpaces>>(i_CoversSpaces.Value, false);       
            }        
            // Read independently of CoversSpaces, so either inverse aggregate may be present
            // without the other.
            int? i_Covers = row.Field< int?>("Covers");  
            if (i_Covers.HasValue)
            {        
                this.invAggCovers = ObjectStore.Get<EdmAggregate<IfcRelCoversBldgElements>>(i_Covers.Value, false);       
            }        
        }

        #endregion        
    }
}
