/*
 * Names a curve style font and holds its list of patterns, serving as an IfcCurveStyleFontSelect.
 * It derives directly from EdmInstance, so LoadValues reads Name and then the PatternList id,
 * which it looks up through ObjectStore with false. PatternList returns null if that id was absent
 * and otherwise hands the stored aggregate back to ObjectStore.Get.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System.Data;
    
    /// <summary>
    /// IfcCurveStyleFont
    /// </summary>
    public class IfcCurveStyleFont : EdmInstance, IfcCurveStyleFontSelect
    {
        #region attributes

        /// <summary>
        /// Name
        /// </summary>
        public IfcLabel Name { get; private set; }

        /// <summary>
        /// aggregate of PatternList
        /// </summary>
        private EdmAggregate<IfcCurveStyleFontPattern> aggPatternList;

        #endregion

        #region inverse attributes

        #endregion

        #region entity referneces

        #endregion

        #region entity refernece access

        /// <summary>
        /// PatternList
        /// </summary>
        public EdmAggregate<IfcCurveStyleFontPattern> PatternList  { 
            get
            {
                if (this.aggPatternList == null)
                    return null;
                return ObjectStore.Get<EdmAggregate<IfcCurveStyleFontPattern>>(this.aggPatternList);
            }
        }

        #endregion

        #region entity loading

        protected override void LoadValues(DataRow row)
        {
            // No base call precedes this, so only the Name and PatternList columns are read from
            // the row.
            this.Name = row.Field<string>("Name");        
            int? i_PatternList = row.Field< int?>("PatternList");  
            if (i_PatternList.HasValue)
            {        
                this.aggPatternList = ObjectStore.Get<EdmAggregate<IfcCurveStyleFontPattern>>(i_PatternList.Value, false);       
            }        
        }

        #endregion        
    }
}
