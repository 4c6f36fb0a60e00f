/*
 * Groups acoustic data for a property set: an attenuation flag and an optional sound scale in the
 * Attributes map, plus a cached aggregate of sound values. The aggregate is filled by its setter
 * or by LoadValues after the base set loads. Reads go back through ObjectStore.Get.
 */
using Ifc.Base;
using System.Collections.Generic;
using System.Data;
using System;
using Ifc.Base.IfcClasses;


namespace Ifc.Base.IfcClasses
{
    public class IfcSoundProperties : IfcPropertySetDefinition
    {
	public IfcBoolean IsAttenuating {
        	get{
        		// A stored value that is neither null nor a boxed bool throws at the unbox.
        		return (IfcBoolean) (bool?) this.Attributes["IsAttenuating"];
        	}
        	set{
        	    this.SetAttribute<bool?>("IsAttenuating", (bool?)value);
        	}
        }
	public IfcSoundScaleEnum? SoundScale {
        	get{
        		object e = this.Attributes["SoundScale"];
        		// Returns null, not a default member, when the value is unset, empty or names no
        		// defined member.
        		if (e is string && !string.IsNullOrEmpty((string)e) && System.Enum.IsDefined(typeof(IfcSoundScaleEnum), e))
        		{
        			return (IfcSoundScaleEnum) System.Enum.Parse(typeof(IfcSoundScaleEnum), (string)e);
        		}
        		if (e is IfcSoundScaleEnum)
        		{
        			return (IfcSoundScaleEnum)e;
        		}
        		return null;
        	}
        	set{
        	    this.SetAttribute<IfcSoundScaleEnum?>("SoundScale", value);
        	}
        }

		private Aggregate<IfcSoundValue> aggSoundValues;
		public Aggregate<IfcSoundValue> SoundValues {
			get
			{
				if (aggSoundValues == null) { return null; }
				return ObjectStore.Get<Aggregate<IfcSoundValue>>((IInstance)aggSoundValues);
			}
			set{
			    int id = (int)ObjectStore.SetAggregateAttribute<IfcSoundValue>(this, "SoundValues", (IEnumerable<IfcSoundValue>)value);
			    aggSoundValues = value;
			}
		}

		/// <summary>
		/// A null SoundValues column keeps any aggregate already cached.
		/// </summary>
		protected override void LoadValues(DataRow row)
    	{
			base.LoadValues(row);
	        long? SoundValuesId = row.Field<long?>("SoundValues");
	        if (SoundValuesId.HasValue)
	        {
	            aggSoundValues = ObjectStore.Get<Aggregate<IfcSoundValue>>((long)(int)SoundValuesId.Value, false);
	        }
    	}
    }
}
