/*
 * Groups structural results: the analysis theory enum and the linear flag live in the Attributes
 * table, alongside a settable reference to a load group and a read-only inverse aggregate of
 * analysis models. LoadValues fills the reference and the aggregate from the row after the base
 * fields load. The reference setter registers with ObjectStore before caching, and getters resolve
 * through ObjectStore.
 */
using System;
using System.Data;

using System.ComponentModel.DataAnnotations;
using System.Reflection;


namespace Ifc.Base.IfcClasses
{
	[IfcPersistedEntity, Serializable]
	public class IfcStructuralResultGroup : IfcGroup
	{
		private IfcStructuralLoadGroup refResultForLoadGroup = null;
		private Aggregate<IfcStructuralAnalysisModel> invAggResultGroupFor = null;

		public IfcAnalysisTheoryTypeEnum TheoryType 
		{
			get 
			{
				object tmpValue = Attributes["TheoryType"];
				// Only a defined member name parses. Any other string, a null or an unrelated type
				// returns FIRST_ORDER_THEORY, so this getter never reports a missing value.
				if (tmpValue is string && !string.IsNullOrEmpty((string)tmpValue) && Enum.IsDefined(typeof(IfcAnalysisTheoryTypeEnum), tmpValue))
					return (IfcAnalysisTheoryTypeEnum)Enum.Parse(typeof(IfcAnalysisTheoryTypeEnum), (string)tmpValue);
				else if (tmpValue is IfcAnalysisTheoryTypeEnum)
					return (IfcAnalysisTheoryTypeEnum)tmpValue;
				else
					return IfcAnalysisTheoryTypeEnum.FIRST_ORDER_THEORY;
			}
			set { SetAttribute("TheoryType", value); }
		}
		public Boolean? IsLinear
		{
			get
			{
				// Unlike the enum, a null entry here reads back as null rather than as a default.
				return (Boolean?)Attributes["IsLinear"];
			}
			set
			{
				SetAttribute("IsLinear", (Boolean?)value);
			}
		}
		public IfcStructuralLoadGroup ResultForLoadGroup
		{
			get
			{
				if (refResultForLoadGroup == null)
					return null;
					return ObjectStore.Get<IfcStructuralLoadGroup>(refResultForLoadGroup);
			}
			set 
			{
				ObjectStore.SetInstanceAttribute<IfcStructuralLoadGroup>(this, "ResultForLoadGroup", value);
				refResultForLoadGroup = value;
			}
		}
		public Aggregate<IfcStructuralAnalysisModel> ResultGroupFor
		{
			get
			{
				if (invAggResultGroupFor == null)
					return null;
					return ObjectStore.Get<Aggregate<IfcStructuralAnalysisModel>>(invAggResultGroupFor);
			}
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			long? tmpResultForLoadGroup = row.Field<long?>("ResultForLoadGroup");
			if (tmpResultForLoadGroup.HasValue) refResultForLoadGroup = ObjectStore.Get<IfcStructuralLoadGroup>((int)tmpResultForLoadGroup.Value, false);
			long? tmpResultGroupFor = row.Field<long?>("ResultGroupFor");
			if (tmpResultGroupFor.HasValue) invAggResultGroupFor = ObjectStore.Get<Aggregate<IfcStructuralAnalysisModel>>((int)tmpResultGroupFor.Value, false);
		}

	}
} // Namespace
