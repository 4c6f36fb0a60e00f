using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Base for profile properties; its LoadValues reads both columns and calls no base LoadValues.
    /// </summary>
    public abstract class IfcProfileProperties : EdmInstance
    {

        #region Attributes

        /// <summary>
        /// Untyped handle resolved as IfcProfileDef on access; null when the row has no
        /// ProfileDefinition.
        /// </summary>
        private EdmUnknown refProfileDefinition;

        #endregion

        #region Properties
        
        /// <summary>
        /// Name by which the specified profile type is identified.
        /// </summary>
        public IfcLabel ProfileName { get; private set; }

        /// <summary>
        /// Explicit geometric definition that matches ProfileName that was not a specified standard profile.
        /// </summary>
        public IfcProfileDef ProfileDefinition => refProfileDefinition == null ? null : ObjectStore.Get<IfcProfileDef>(refProfileDefinition);

        #endregion

        protected override void LoadValues(System.Data.DataRow row)
        {
            // Name and definition are read independently, so either may be present without the
            // other.
            ProfileName = row.Field<string>("ProfileName");
            var iProfileDefinition = row.Field<int?>("ProfileDefinition");
            if (iProfileDefinition.HasValue) refProfileDefinition = new EdmUnknown(iProfileDefinition.Value);
        }
    }
}
