/*
 * Holds a pager number and home page URL as label attributes and three label lists (telephone,
 * facsimile, electronic mail) as cached aggregate handles. LoadValues runs the base load first and
 * then fills each handle from its id column. Each list getter resolves the cached handle through
 * ObjectStore, and each setter writes to the store before caching the new value.
 */
using System.Data;

namespace Ifc.Base.IfcClasses
{
	public class IfcTelecomAddress : IfcAddress
	{
		/// <summary>
		/// These handles stay null until LoadValues finds a non-null id or a setter runs. While a
		/// handle is null, its getter returns null.
		/// </summary>
		private Aggregate<IfcLabel> aggTelephoneNumbers;
		private Aggregate<IfcLabel> aggFacsimileNumbers;
		private Aggregate<IfcLabel> aggElectronicMailAddresses;

		//attributes
		public IfcLabel PagerNumber
		{
			get { return (IfcLabel)(string)Attributes["PagerNumber"]; }
			set {  this.SetAttribute("PagerNumber", (string)value); }
		}

		public IfcLabel WWWHomePageURL
		{
			get { return (IfcLabel)(string)Attributes["WWWHomePageURL"]; }
			set {  this.SetAttribute("WWWHomePageURL", (string)value); }
		}

		//IfcLabel
		public Aggregate<IfcLabel> TelephoneNumbers
		{
			get 
			{
				// A null handle returns null without touching the store. Otherwise the cached
				// aggregate is the key used to fetch the current aggregate from ObjectStore.
				if (this.aggTelephoneNumbers == null) return null;
				return ObjectStore.Get<Aggregate<IfcLabel>>((IInstance)this.aggTelephoneNumbers);
			}
			set 
			{
				// The store is updated before the field. If SetAggregateAttribute throws, the
				// cached handle keeps its old value.
				ObjectStore.SetAggregateAttribute<IfcLabel>(this, "TelephoneNumbers", value);
				this.aggTelephoneNumbers = value;
			}
		}
		//IfcLabel
		public Aggregate<IfcLabel> FacsimileNumbers
		{
			get 
			{
				if (this.aggFacsimileNumbers == null) return null;
				return ObjectStore.Get<Aggregate<IfcLabel>>((IInstance)this.aggFacsimileNumbers);
			}
			set 
			{
				ObjectStore.SetAggregateAttribute<IfcLabel>(this, "FacsimileNumbers", value);
				this.aggFacsimileNumbers = value;
			}
		}
		//IfcLabel
		public Aggregate<IfcLabel> ElectronicMailAddresses
		{
			get 
			{
				if (this.aggElectronicMailAddresses == null) return null;
				return ObjectStore.Get<Aggregate<IfcLabel>>((IInstance)this.aggElectronicMailAddresses);
			}
			set 
			{
				ObjectStore.SetAggregateAttribute<IfcLabel>(this, "ElectronicMailAddresses", value);
				this.aggElectronicMailAddresses = value;
			}
		}

		protected override void LoadValues(DataRow row)
		{
		    base.LoadValues(row);

		    long? test;
            // Field<long?> gives null for a DBNull column, and the handle is then left as it was.
            // The row must still contain the column, or the lookup throws.
            test = row.Field<long?>("TelephoneNumbers");
            if (test.HasValue)
			{
				// The id is narrowed to int before the lookup. For example, a column value of 42
				// loads aggregate 42.
				this.aggTelephoneNumbers = ObjectStore.Get<Aggregate<IfcLabel>>((int)test.Value, false, null);
			}
            test = row.Field<long?>("FacsimileNumbers");
            if (test.HasValue)
			{
				this.aggFacsimileNumbers = ObjectStore.Get<Aggregate<IfcLabel>>((int)test.Value, false, null);
			}
            test = row.Field<long?>("ElectronicMailAddresses");
            if (test.HasValue)
			{
				this.aggElectronicMailAddresses = ObjectStore.Get<Aggregate<IfcLabel>>((int)test.Value, false, null);
			}
		}

	}
} // namespace Ifc.Base.IfcClasses
