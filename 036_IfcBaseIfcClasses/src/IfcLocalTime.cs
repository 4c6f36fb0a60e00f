/*
 * Local time of day. The hour, minute, second and daylight-saving offset are kept in the
 * Attributes table, and the UTC offset zone is a store reference cached in refZone. LoadValues
 * reads only the zone id; the time components are reached through Attributes.
 */
namespace Ifc.Base.IfcClasses
{
	using System.Data;

	public class IfcLocalTime : Instance , IfcDateTimeSelect , IfcObjectReferenceSelect
	{
		#region Declarations
		private IfcCoordinatedUniversalTimeOffset refZone;	// IfcCoordinatedUniversalTimeOffset
		#endregion Declarations


		#region Attributes
		public IfcHourInDay HourComponent // : IfcHourInDay
		{
			get
			{
				// Hour, minute and daylight offset unbox to int?, but seconds unbox to double?. A
				// stored second must therefore be a boxed double (for example 30.5) and an hour a
				// boxed int; a mismatched boxed type throws InvalidCastException.
				return (IfcHourInDay) (int?) Attributes["HourComponent"];
			}
			set 
			{ 
				SetAttribute<int?>("HourComponent", (int?) value);
			}
		}
		public IfcMinuteInHour MinuteComponent // : OPTIONAL IfcMinuteInHour
		{
			get
			{
				return (IfcMinuteInHour) (int?) Attributes["MinuteComponent"];
			}
			set 
			{ 
				SetAttribute<int?>("MinuteComponent", (int?) value);
			}
		}
		public IfcSecondInMinute SecondComponent // : OPTIONAL IfcSecondInMinute
		{
			get
			{
				return (IfcSecondInMinute) (double?) Attributes["SecondComponent"];
			}
			set 
			{ 
				SetAttribute<double?>("SecondComponent", (double?) value);
			}
		}
		public IfcDaylightSavingHour DaylightSavingOffset // : OPTIONAL IfcDaylightSavingHour
		{
			get
			{
				return (IfcDaylightSavingHour) (int?) Attributes["DaylightSavingOffset"];
			}
			set 
			{ 
				SetAttribute<int?>("DaylightSavingOffset", (int?) value);
			}
		}
		public IfcCoordinatedUniversalTimeOffset Zone // : OPTIONAL IfcCoordinatedUniversalTimeOffset
		{
			get
			{
				return refZone == null ? null : ObjectStore.Get<IfcCoordinatedUniversalTimeOffset>(refZone);
			}
			set
			{
				base.ObjectStore.SetInstanceAttribute<IfcCoordinatedUniversalTimeOffset>(this, "Zone", value);
				this.refZone = value;
			} 
		}
		#endregion Attributes



		protected override void LoadValues(DataRow row)
		{
			// A null Zone column leaves refZone unset, so Zone reads null.
			long? lngZone = row.Field<long?>("Zone");			
 
			if (lngZone.HasValue)
			{
				refZone = ObjectStore.Get<IfcCoordinatedUniversalTimeOffset>((int) lngZone, false, null);
			
			}
		}
		public IfcLocalTime():base()
		{
				
		}
	} 
}
