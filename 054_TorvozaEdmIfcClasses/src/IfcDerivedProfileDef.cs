/*
 * Defines a profile by a parent profile, a 2D transformation operator and a label. After the
 * IfcProfileDef loader runs, LoadValues reads Label and wraps the ParentProfile and Operator ids
 * in new EdmUnknown objects instead of looking them up. The typed lookups happen in the two
 * properties, which ask ObjectStore.Get for an IfcProfileDef and an
 * IfcCartesianTransformationOperator2D respectively.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System.Data;
    
    /// <summary>
    /// IfcDerivedProfileDef
    /// </summary>
    public class IfcDerivedProfileDef : IfcProfileDef
    {
        #region attributes

        /// <summary>
        /// Label
        /// </summary>
        public IfcLabel Label { get; private set; }

        #endregion

        #region inverse attributes

        #endregion

        #region entity referneces

        /// <summary>
        /// reference to ParentProfile
        /// </summary>
        private EdmUnknown refParentProfile;

        /// <summary>
        /// reference to Operator
        /// </summary>
        private EdmUnknown refOperator;

        #endregion

        #region entity refernece access

        /// <summary>
        /// ParentProfile
        /// </summary>
        public IfcProfileDef ParentProfile { 
            get
            {
                if (this.refParentProfile == null)
                    return null;
                // The return type is the base IfcProfileDef, so the result can be any profile
                // subclass, including another IfcDerivedProfileDef.
                return ObjectStore.Get<IfcProfileDef>(this.refParentProfile);
            }
        }

        /// <summary>
        /// Operator
        /// </summary>
        public IfcCartesianTransformationOperator2D Operator { 
            get
            {
                if (this.refOperator == null)
                    return null;
                return ObjectStore.Get<IfcCartesianTransformationOperator2D>(this.refOperator);
            }
        }

        #endregion

        #region entity loading

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            this.Label = row.Field<string>("Label");
            int? i_ParentProfile = row.Field< int?>("ParentProfile");  
            if (i_ParentProfile.HasValue)
            {        
                this.refParentProfile = new EdmUnknown(i_ParentProfile.Value);       
            }        
            // Operator is wrapped the same way. The two ids are kept independently, so either
            // property can be null on its own.
            int? i_Operator = row.Field< int?>("Operator");  
            if (i_Operator.HasValue)
            {        
                this.refOperator = new EdmUnknown(i_Operator.Value);       
            }        
        }

        #endregion        
    }
}
