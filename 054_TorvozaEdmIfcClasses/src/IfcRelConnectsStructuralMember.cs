/*
 * Connects a structural member to a structural connection. It adds a supported length, an applied
 * boundary condition, additional conditions and a coordinate system for the condition. Four of the
 * references are kept as EdmUnknown row ids and typed only when read. The coordinate system is
 * fetched as an IfcAxis2Placement3D through ObjectStore.Get at load time. The eccentricity
 * subclass builds on this class.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcRelConnectsStructuralMember : IfcRelConnects
    {
        public IfcLengthMeasure SupportedLength { get; private set; }
        private EdmUnknown refRelatingStructuralMember;
        public IfcStructuralMember RelatingStructuralMember
        {
            get
            {
                if (refRelatingStructuralMember == null) return null;
                return ObjectStore.Get<IfcStructuralMember>(refRelatingStructuralMember);
            }
        }
        private EdmUnknown refRelatedStructuralConnection;
        public IfcStructuralConnection RelatedStructuralConnection
        {
            get
            {
                if (refRelatedStructuralConnection == null) return null;
                return ObjectStore.Get<IfcStructuralConnection>(refRelatedStructuralConnection);
            }
        }
        private EdmUnknown refAppliedCondition;
        public IfcBoundaryCondition AppliedCondition
        {
            get
            {
                if (refAppliedCondition == null) return null;
                return ObjectStore.Get<IfcBoundaryCondition>(refAppliedCondition);
            }
        }
        private EdmUnknown refAdditionalConditions;
        public IfcStructuralConnectionCondition AdditionalConditions
        {
            get
            {
                if (refAdditionalConditions == null) return null;
                return ObjectStore.Get<IfcStructuralConnectionCondition>(refAdditionalConditions);
            }
        }
        private IfcAxis2Placement3D refConditionCoordinateSystem;
        public IfcAxis2Placement3D ConditionCoordinateSystem
        {
            get
            {
                // Returns null when the row had no ConditionCoordinateSystem id. Otherwise the
                // object fetched at load time is passed to ObjectStore.Get again on every read.
                if (refConditionCoordinateSystem == null) return null;
                return ObjectStore.Get<IfcAxis2Placement3D>(refConditionCoordinateSystem);
            }
        }

        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            // SupportedLength is taken from a nullable decimal column, and a DBNull cell gives a
            // null decimal.
            SupportedLength = row.Field<decimal?>("SupportedLength");
            var _RelatingStructuralMember = row.Field<int?>("RelatingStructuralMember");
            if (_RelatingStructuralMember.HasValue) refRelatingStructuralMember = new EdmUnknown(_RelatingStructuralMember.Value);
            var _RelatedStructuralConnection = row.Field<int?>("RelatedStructuralConnection");
            if (_RelatedStructuralConnection.HasValue) refRelatedStructuralConnection = new EdmUnknown(_RelatedStructuralConnection.Value);
            var _AppliedCondition = row.Field<int?>("AppliedCondition");
            if (_AppliedCondition.HasValue) refAppliedCondition = new EdmUnknown(_AppliedCondition.Value);
            var _AdditionalConditions = row.Field<int?>("AdditionalConditions");
            if (_AdditionalConditions.HasValue) refAdditionalConditions = new EdmUnknown(_AdditionalConditions.Value);
            var _ConditionCoordinateSystem = row.Field<int?>("ConditionCoordinateSystem");
            // This is the only reference in the class that is looked up while loading, so a lookup
            // failure here would surface during LoadValues rather than on first access.
            if (_ConditionCoordinateSystem.HasValue) refConditionCoordinateSystem = ObjectStore.Get<IfcAxis2Placement3D>(_ConditionCoordinateSystem.Value, false);
        }
    }
}
