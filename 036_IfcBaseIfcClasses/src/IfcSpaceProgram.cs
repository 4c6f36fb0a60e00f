/*
 * Records space requirements: an identifier and maximum, minimum and standard areas in the
 * Attributes map, a requested spatial location, and two read-only aggregates of interaction
 * requirements. The location is stored as an Unknown id that ObjectStore resolves on each read.
 * The two aggregates are cached objects with no setters. LoadValues fills all three from the row
 * after the base control loads.
 */
using Ifc.Base;
using System.Data;
using Ifc.Base.IfcClasses;


namespace Ifc.Base.IfcClasses
{
    public class IfcSpaceProgram : IfcControl
    {
	public IfcIdentifier SpaceProgramIdentifier {
        	get{
        		return (IfcIdentifier) (string) this.Attributes["SpaceProgramIdentifier"];
        	}
        	set{
        	    this.SetAttribute<string>("SpaceProgramIdentifier", (string)value);
        	}
        }
	public IfcAreaMeasure MaxRequiredArea {
        	get{
        		return (IfcAreaMeasure) (double?) this.Attributes["MaxRequiredArea"];
        	}
        	set{
        	    this.SetAttribute<double?>("MaxRequiredArea", (double?)value);
        	}
        }
	/// <summary>
	/// The three area properties do not compare values, so nothing here keeps the minimum below the
	/// maximum.
	/// </summary>
	public IfcAreaMeasure MinRequiredArea {
        	get{
        		return (IfcAreaMeasure) (double?) this.Attributes["MinRequiredArea"];
        	}
        	set{
        	    this.SetAttribute<double?>("MinRequiredArea", (double?)value);
        	}
        }
	public IfcAreaMeasure StandardRequiredArea {
        	get{
        		return (IfcAreaMeasure) (double?) this.Attributes["StandardRequiredArea"];
        	}
        	set{
        	    this.SetAttribute<double?>("StandardRequiredArea", (double?)value);
        	}
        }

		/// <summary>
		/// Holds the id from the setter or the row; the getter returns null while it is unset.
		/// </summary>
		private Unknown refRequestedLocation;
		public IfcSpatialStructureElement RequestedLocation {
			get
			{
				if (refRequestedLocation == null) { return null; }
				return ObjectStore.Get<IfcSpatialStructureElement>(refRequestedLocation);
			}
			set{
			    int id = (int)ObjectStore.SetInstanceAttribute<IfcSpatialStructureElement>(this, "RequestedLocation", (IfcSpatialStructureElement)value);
			    refRequestedLocation = new Unknown(id);
			}
		}

		/// <summary>
		/// HasInteractionReqsFrom and HasInteractionReqsTo share one element type but come from
		/// separate columns into separate fields.
		/// </summary>
		private Aggregate<IfcRelInteractionRequirements> invAggHasInteractionReqsFrom;
		public Aggregate<IfcRelInteractionRequirements> HasInteractionReqsFrom {
			get { if (invAggHasInteractionReqsFrom == null) { return null; }
				return ObjectStore.Get<Aggregate<IfcRelInteractionRequirements>>((IInstance)invAggHasInteractionReqsFrom);
			}
		}

		private Aggregate<IfcRelInteractionRequirements> invAggHasInteractionReqsTo;
		public Aggregate<IfcRelInteractionRequirements> HasInteractionReqsTo {
			get { if (invAggHasInteractionReqsTo == null) { return null; }
				return ObjectStore.Get<Aggregate<IfcRelInteractionRequirements>>((IInstance)invAggHasInteractionReqsTo);
			}
		}

		/// <summary>
		/// Each column is optional, and a null leaves its field unchanged. The location id is only
		/// wrapped in Unknown, while the two aggregates are fetched from ObjectStore at load time.
		/// For example, a HasInteractionReqsTo cell of 7 becomes
		/// ObjectStore.Get&lt;Aggregate&lt;IfcRelInteractionRequirements&gt;&gt;(7, false).
		/// </summary>
		protected override void LoadValues(DataRow row)
    	{
			base.LoadValues(row);
	        long? RequestedLocationId = row.Field<long?>("RequestedLocation");
	        if (RequestedLocationId.HasValue)
	        {
	            refRequestedLocation = new Unknown((int)RequestedLocationId.Value);
	        }
	        long? HasInteractionReqsFromId = row.Field<long?>("HasInteractionReqsFrom");
	        if (HasInteractionReqsFromId.HasValue)
	        {
	            invAggHasInteractionReqsFrom = ObjectStore.Get<Aggregate<IfcRelInteractionRequirements>>((long)(int)HasInteractionReqsFromId.Value, false);
	        }
	        long? HasInteractionReqsToId = row.Field<long?>("HasInteractionReqsTo");
	        if (HasInteractionReqsToId.HasValue)
	        {
	            invAggHasInteractionReqsTo = ObjectStore.Get<Aggregate<IfcRelInteractionRequirements>>((long)(int)HasInteractionReqsToId.Value, false);
	        }
    	}
    }
}
