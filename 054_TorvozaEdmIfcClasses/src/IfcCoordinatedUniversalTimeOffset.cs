/*
 * Loads an hour offset, a minute offset and an ahead-or-behind sense from one row. It derives
 * straight from EdmInstance, so LoadValues reads only these three columns, with no base call.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System;
    using System.Data;
    
    /// <summary>
    /// IfcCoordinatedUniversalTimeOffset
    /// </summary>
    public class IfcCoordinatedUniversalTimeOffset : EdmInstance
    {
        #region attributes

        /// <summary>
        /// HourOffset
        /// </summary>
        public IfcHourInDay HourOffset { get; private set; }

        /// <summary>
        /// MinuteOffset
        /// </summary>
        public IfcMinuteInHour MinuteOffset { get; private set; }

        /// <summary>
        /// Sense
        /// </summary>
        public IfcAheadOrBehind Sense { get; private set; }

        #endregion

        #region inverse attributes

        #endregion

        #region entity referneces

        #endregion

        #region entity refernece access

        #endregion

        #region entity loading

        protected override void LoadValues(DataRow row)
        {
            // Both offsets arrive as int? and rely on conversions into IfcHourInDay and
            // IfcMinuteInHour. This method applies no range check of its own, so a stored 25 is
            // passed through as is.
            this.HourOffset = row.Field<int?>("HourOffset");  
            this.MinuteOffset = row.Field<int?>("MinuteOffset");  
            string s_Sense = row.Field<string>("Sense");
            if (! string.IsNullOrEmpty(s_Sense))
                this.Sense = (IfcAheadOrBehind) Enum.Parse(typeof(IfcAheadOrBehind), s_Sense);
        }

        #endregion        
    }
}
