/*
 * Extends IfcControl with a status label, an identifier, a predefined schedule type and an
 * aggregate of target users, all read from one DataRow after the base class. Text columns map to
 * IfcLabel and IfcIdentifier through their conversions from string, and the enum is parsed only
 * from non-empty text. The TargetUsers id is looked up once in ObjectStore at load. The returned
 * aggregate is passed back to ObjectStore.Get whenever the property is read.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System;
    using System.Data;
    
    /// <summary>
    /// IfcCostSchedule
    /// </summary>
    public class IfcCostSchedule : IfcControl
    {
        #region attributes

        /// <summary>
        /// Status
        /// </summary>
        public IfcLabel Status { get; private set; }

        /// <summary>
        /// ID
        /// </summary>
        public IfcIdentifier ID { get; private set; }

        /// <summary>
        /// PredefinedType
        /// </summary>
        public IfcCostScheduleTypeEnum PredefinedType { get; private set; }

        /// <summary>
        /// aggregate of TargetUsers
        /// </summary>
        private EdmAggregate<IfcActorSelect> aggTargetUsers;

        #endregion

        #region inverse attributes

        #endregion

        #region entity referneces

        #endregion

        #region entity refernece access

        /// <summary>
        /// TargetUsers
        /// </summary>
        public EdmAggregate<IfcActorSelect> TargetUsers  { 
            get
            {
                if (this.aggTargetUsers == null)
                    return null;
                return ObjectStore.Get<EdmAggregate<IfcActorSelect>>(this.aggTargetUsers);
            }
        }

        #endregion

        #region entity loading

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            this.Status = row.Field<string>("Status");
            this.ID = row.Field<string>("ID");
            string s_PredefinedType = row.Field<string>("PredefinedType");
            // Null or empty text keeps PredefinedType at the enum default. Other text must match a
            // member name exactly or Enum.Parse throws, and TargetUsers is then never read.
            if (! string.IsNullOrEmpty(s_PredefinedType))
                this.PredefinedType = (IfcCostScheduleTypeEnum) Enum.Parse(typeof(IfcCostScheduleTypeEnum), s_PredefinedType);
            int? i_TargetUsers = row.Field< int?>("TargetUsers");  
            if (i_TargetUsers.HasValue)
            {        
                this.aggTargetUsers = ObjectStore.Get<EdmAggregate<IfcActorSelect>>(i_TargetUsers.Value, false);       
            }        
        }

        #endregion        
    }
}
