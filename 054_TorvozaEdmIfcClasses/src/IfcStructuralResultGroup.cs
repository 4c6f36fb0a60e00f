/*
 * Loads a structural result group from a data row: the analysis theory as an enum parsed from
 * text, the linearity flag as a nullable bool, a link to the load group the results belong to, and
 * an aggregate of analysis models. Both links are fetched from ObjectStore by key when the row
 * loads. Each is then handed back to ObjectStore on every property read, and a missing key leaves
 * the property null.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcStructuralResultGroup : IfcGroup
    {
        public IfcAnalysisTheoryTypeEnum TheoryType { get; private set; }

        public bool? IsLinear { get; private set; }

        private IfcStructuralLoadGroup refResultForLoadGroup = null;
        public IfcStructuralLoadGroup ResultForLoadGroup { get { return refResultForLoadGroup == null ? null : ObjectStore.Get<IfcStructuralLoadGroup>(refResultForLoadGroup); } }
        private EdmAggregate<IfcStructuralAnalysisModel> invAggResultGroupFor = null;
        public EdmAggregate<IfcStructuralAnalysisModel> ResultGroupFor { get { return invAggResultGroupFor == null ? null : ObjectStore.Get<EdmAggregate<IfcStructuralAnalysisModel>>(invAggResultGroupFor); } }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            var enumTheoryType = row.Field<string>("TheoryType");
            // Null or empty text skips parsing and keeps TheoryType at the enum's default value.
            if (!string.IsNullOrEmpty(enumTheoryType))
            {
                TheoryType = (IfcAnalysisTheoryTypeEnum)Enum.Parse(typeof(IfcAnalysisTheoryTypeEnum), enumTheoryType);
            }
            // Kept as bool? so a DBNull cell gives null, which stays distinct from false.
            IsLinear = row.Field<bool?>("IsLinear");
            int? refResultForLoadGroupKey = row.Field<int?>("ResultForLoadGroup");
            if (refResultForLoadGroupKey.HasValue)
            {
                refResultForLoadGroup = ObjectStore.Get<IfcStructuralLoadGroup>(refResultForLoadGroupKey.Value, false);
            }
            int? invAggResultGroupForKey = row.Field<int?>("ResultGroupFor");
            if (invAggResultGroupForKey.HasValue)
            {
                invAggResultGroupFor = ObjectStore.Get<EdmAggregate<IfcStructuralAnalysisModel>>(invAggResultGroupForKey.Value, false);
            }
        }
    }
}
