/*
 * Combines a calendar date and a local time into one value and implements IfcDateTimeSelect and
 * IfcObjectReferenceSelect. It derives straight from EdmInstance, so LoadValues has no base call.
 * It reads the two id columns, looks each up in ObjectStore with false and keeps the returned
 * objects. DateComponent and TimeComponent return null for an absent id and otherwise pass the
 * stored object back to ObjectStore.Get on each read.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System.Data;
    
    /// <summary>
    /// IfcDateAndTime
    /// </summary>
    public class IfcDateAndTime : EdmInstance, IfcDateTimeSelect, IfcObjectReferenceSelect
    {
        #region attributes

        #endregion

        #region inverse attributes

        #endregion

        #region entity referneces

        /// <summary>
        /// reference to DateComponent
        /// </summary>
        private IfcCalendarDate refDateComponent;

        /// <summary>
        /// reference to TimeComponent
        /// </summary>
        private IfcLocalTime refTimeComponent;

        #endregion

        #region entity refernece access

        /// <summary>
        /// DateComponent
        /// </summary>
        public IfcCalendarDate DateComponent { 
            get
            {
                if (this.refDateComponent == null)
                    return null;
                return ObjectStore.Get<IfcCalendarDate>(this.refDateComponent);
            }
        }

        /// <summary>
        /// TimeComponent
        /// </summary>
        public IfcLocalTime TimeComponent { 
            get
            {
                if (this.refTimeComponent == null)
                    return null;
                return ObjectStore.Get<IfcLocalTime>(this.refTimeComponent);
            }
        }

        #endregion

        #region entity loading

        protected override void LoadValues(DataRow row)
        {
            int? i_DateComponent = row.Field< int?>("DateComponent");  
            if (i_DateComponent.HasValue)
            {        
                this.refDateComponent = ObjectStore.Get<IfcCalendarDate>(i_DateComponent.Value, false);       
            }        
            // The time lookup does not depend on the date one, so a row with only a TimeComponent
            // id yields a null DateComponent and a usable TimeComponent.
            int? i_TimeComponent = row.Field< int?>("TimeComponent");  
            if (i_TimeComponent.HasValue)
            {        
                this.refTimeComponent = ObjectStore.Get<IfcLocalTime>(i_TimeComponent.Value, false);       
            }        
        }

        #endregion        
    }
}
