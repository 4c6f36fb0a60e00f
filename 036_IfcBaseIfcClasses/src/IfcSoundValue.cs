/*
 * Pairs a frequency with a time series of sound levels. The frequency lives in the Attributes map,
 * and the series is held as an Unknown id that ObjectStore resolves on every read.
 */
using Ifc.Base;
using System.Data;
using Ifc.Base.IfcClasses;


namespace Ifc.Base.IfcClasses
{
    public class IfcSoundValue : IfcPropertySetDefinition
    {
	public IfcFrequencyMeasure Frequency {
        	get{
        		return (IfcFrequencyMeasure) (double?) this.Attributes["Frequency"];
        	}
        	set{
        	    this.SetAttribute<double?>("Frequency", (double?)value);
        	}
        }

		/// <summary>
		/// Set from the value returned by SetInstanceAttribute or from the row; null means no
		/// series is linked.
		/// </summary>
		private Unknown refSoundLevelTimeSeries;
		public IfcTimeSeries SoundLevelTimeSeries {
			get
			{
				if (refSoundLevelTimeSeries == null) { return null; }
				return ObjectStore.Get<IfcTimeSeries>(refSoundLevelTimeSeries);
			}
			set{
			    int id = (int)ObjectStore.SetInstanceAttribute<IfcTimeSeries>(this, "SoundLevelTimeSeries", (IfcTimeSeries)value);
			    refSoundLevelTimeSeries = new Unknown(id);
			}
		}

		/// <summary>
		/// The row id is narrowed to int before it is wrapped in Unknown.
		/// </summary>
		protected override void LoadValues(DataRow row)
    	{
			base.LoadValues(row);
	        long? SoundLevelTimeSeriesId = row.Field<long?>("SoundLevelTimeSeries");
	        if (SoundLevelTimeSeriesId.HasValue)
	        {
	            refSoundLevelTimeSeries = new Unknown((int)SoundLevelTimeSeriesId.Value);
	        }
    	}
    }
}
