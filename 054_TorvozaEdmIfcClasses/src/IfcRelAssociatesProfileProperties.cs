/*
 * Associates profile properties with objects and optionally places them through a shape aspect.
 * The profile properties are kept as an EdmUnknown row id and typed as IfcProfileProperties only
 * when read. The shape aspect is fetched through ObjectStore.Get as an IfcShapeAspect already
 * during loading.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcRelAssociatesProfileProperties : IfcRelAssociates
    {
        private EdmUnknown refRelatingProfileProperties;
        public IfcProfileProperties RelatingProfileProperties
        {
            get
            {
                if (refRelatingProfileProperties == null) return null;
                return ObjectStore.Get<IfcProfileProperties>(refRelatingProfileProperties);
            }
        }
        private IfcShapeAspect refProfileSectionLocation;
        public IfcShapeAspect ProfileSectionLocation
        {
            get
            {
                if (refProfileSectionLocation == null) return null;
                return ObjectStore.Get<IfcShapeAspect>(refProfileSectionLocation);
            }
        }

        /// <summary>
        /// Both columns are nullable ids. A DBNull cell leaves the matching field null, so its
        /// getter returns null instead of calling ObjectStore.
        /// </summary>
        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            var _RelatingProfileProperties = row.Field<int?>("RelatingProfileProperties");
            if (_RelatingProfileProperties.HasValue) refRelatingProfileProperties = new EdmUnknown(_RelatingProfileProperties.Value);
            var _ProfileSectionLocation = row.Field<int?>("ProfileSectionLocation");
            if (_ProfileSectionLocation.HasValue) refProfileSectionLocation = ObjectStore.Get<IfcShapeAspect>(_ProfileSectionLocation.Value, false);
        }
    }
}
