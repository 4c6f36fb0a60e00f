/*
 * Models reinforcement placed along a section: three length positions and a bar role stored in the
 * Attributes map, plus a link to section properties and an aggregate of bar properties. Unlike
 * links held as Unknown ids, both references here cache the object itself. The setter or
 * LoadValues fills that cache from ObjectStore, and each read passes the cached object back to
 * ObjectStore.Get.
 */
using Ifc.Base;
using System.Collections.Generic;
using System.Data;
using System;
using Ifc.Base.IfcClasses;


namespace Ifc.Base.IfcClasses
{
    public class IfcSectionReinforcementProperties : Instance
    {
	public IfcLengthMeasure LongitudinalStartPosition {
        	get{
        		// The stored object must be a boxed double or null. A boxed value of any other
        		// type throws InvalidCastException at the unbox.
        		return (IfcLengthMeasure) (double?) this.Attributes["LongitudinalStartPosition"];
        	}
        	set{
        	    this.SetAttribute<double?>("LongitudinalStartPosition", (double?)value);
        	}
        }
	public IfcLengthMeasure LongitudinalEndPosition {
        	get{
        		return (IfcLengthMeasure) (double?) this.Attributes["LongitudinalEndPosition"];
        	}
        	set{
        	    this.SetAttribute<double?>("LongitudinalEndPosition", (double?)value);
        	}
        }
	public IfcLengthMeasure TransversePosition {
        	get{
        		return (IfcLengthMeasure) (double?) this.Attributes["TransversePosition"];
        	}
        	set{
        	    this.SetAttribute<double?>("TransversePosition", (double?)value);
        	}
        }
	public IfcReinforcingBarRoleEnum ReinforcementRole {
        	get{
        		object e = this.Attributes["ReinforcementRole"];
        		// Only a string naming a defined member is parsed. An empty or unknown string, or
        		// a value of any type other than the enum, falls back to MAIN.
        		if (e is string && !string.IsNullOrEmpty((string)e) && System.Enum.IsDefined(typeof(IfcReinforcingBarRoleEnum), e))
        		{
        			return (IfcReinforcingBarRoleEnum) System.Enum.Parse(typeof(IfcReinforcingBarRoleEnum), (string)e);
        		}
        		if (e is IfcReinforcingBarRoleEnum)
        		{
        			return (IfcReinforcingBarRoleEnum)e;
        		}
        		return IfcReinforcingBarRoleEnum.MAIN;
        	}
        	set{
        	    this.SetAttribute<IfcReinforcingBarRoleEnum>("ReinforcementRole", value);
        	}
        }

		/// <summary>
		/// Holds the object as last set or loaded. When it is null, the getter returns null without
		/// touching ObjectStore.
		/// </summary>
		private IfcSectionProperties refSectionDefinition;
		public IfcSectionProperties SectionDefinition {
			get
			{
				if (refSectionDefinition == null) { return null; }
				return ObjectStore.Get<IfcSectionProperties>((IInstance)refSectionDefinition);
			}
			set{
			    int id = (int)ObjectStore.SetInstanceAttribute<IfcSectionProperties>(this, "SectionDefinition", (IfcSectionProperties)value);
			    refSectionDefinition = value;
			}
		}

		private Aggregate<IfcReinforcementBarProperties> aggCrossSectionReinforcementDefinitions;
		public Aggregate<IfcReinforcementBarProperties> CrossSectionReinforcementDefinitions {
			get
			{
				if (aggCrossSectionReinforcementDefinitions == null) { return null; }
				return ObjectStore.Get<Aggregate<IfcReinforcementBarProperties>>((IInstance)aggCrossSectionReinforcementDefinitions);
			}
			set{
			    int id = (int)ObjectStore.SetAggregateAttribute<IfcReinforcementBarProperties>(this, "CrossSectionReinforcementDefinitions", (IEnumerable<IfcReinforcementBarProperties>)value);
			    aggCrossSectionReinforcementDefinitions = value;
			}
		}

		/// <summary>
		/// Looks up both references by row id in ObjectStore and caches the results. A null column
		/// keeps whatever the field held before. For example, a SectionDefinition cell of 42
		/// becomes ObjectStore.Get&lt;IfcSectionProperties&gt;(42, false). The id passes through
		/// int before widening back to long, so it has to fit in int.
		/// </summary>
		protected override void LoadValues(DataRow row)
    	{
	        long? SectionDefinitionId = row.Field<long?>("SectionDefinition");
	        if (SectionDefinitionId.HasValue)
	        {
	            refSectionDefinition = ObjectStore.Get<IfcSectionProperties>((long)(int)SectionDefinitionId.Value, false);
	        }
	        long? CrossSectionReinforcementDefinitionsId = row.Field<long?>("CrossSectionReinforcementDefinitions");
	        if (CrossSectionReinforcementDefinitionsId.HasValue)
	        {
	            aggCrossSectionReinforcementDefinitions = ObjectStore.Get<Aggregate<IfcReinforcementBarProperties>>((long)(int)CrossSectionReinforcementDefinitionsId.Value, false);
	        }
    	}
    }
}
