/*
 * Library description that keeps two plain labels in the Attributes table and three references
 * (publisher, version date, library references) cached in private fields. Setters push the value
 * to ObjectStore and then cache it. Getters hand the cached reference back to ObjectStore.Get and
 * return null when nothing is cached. LoadValues fills the caches from a DataRow's id columns, so
 * references read after loading come from the store.
 */
namespace Ifc.Base.IfcClasses
{
	using System;

	using System.Data;

	public class IfcLibraryInformation : Instance , IfcLibrarySelect
	{
		#region Declarations
		private IfcOrganization refPublisher;	// IfcOrganization
		private IfcCalendarDate refVersionDate;	// IfcCalendarDate
		private Aggregate<IfcLibraryReference> aggLibraryReference;	// IfcLibraryReference
		#endregion Declarations


		#region Attributes
		public IfcLabel Name // : OPTIONAL IfcLabel
		{
			get
			{
				// The stored value is cast to string first, so a non-string value in Attributes
				// throws InvalidCastException.
				return (IfcLabel) (string) Attributes["Name"];
			}
			set 
			{ 
				SetAttribute<string>("Name", (string) value);
			}
		}
		public IfcLabel Version // : OPTIONAL IfcLabel
		{
			get
			{
				return (IfcLabel) (string) Attributes["Version"];
			}
			set 
			{ 
				SetAttribute<string>("Version", (string) value);
			}
		}
		public IfcOrganization Publisher // : OPTIONAL IfcOrganization
		{
			get
			{
				return refPublisher == null ? null : ObjectStore.Get<IfcOrganization>(refPublisher);
			}
			set
			{
				// The store is updated before the cache, so if that call throws, refPublisher
				// keeps its previous value.
				base.ObjectStore.SetInstanceAttribute<IfcOrganization>(this, "Publisher", value);
				this.refPublisher = value;
			} 
		}
		public IfcCalendarDate VersionDate // : OPTIONAL IfcCalendarDate
		{
			get
			{
				return refVersionDate == null ? null : ObjectStore.Get<IfcCalendarDate>(refVersionDate);
			}
			set
			{
				base.ObjectStore.SetInstanceAttribute<IfcCalendarDate>(this, "VersionDate", value);
				this.refVersionDate = value;
			} 
		}
		public Aggregate<IfcLibraryReference> LibraryReference  // SET[0:?] OF IfcLibraryReference
		{
			get 
			{
				return aggLibraryReference  == null ? null : ObjectStore.Get<Aggregate<IfcLibraryReference>>(aggLibraryReference);
			}
			set
			{
				base.ObjectStore.SetAggregateAttribute<IfcLibraryReference>(this, "LibraryReference", value);
				this.aggLibraryReference = value;
			}
		}
		#endregion Attributes



		protected override void LoadValues(DataRow row)
		{
			// Each column holds a nullable id, which is narrowed from long to int for the lookup.
			// A null column leaves the matching field untouched, so its getter keeps returning
			// what was cached before, which is null on a fresh instance.
			long? lngPublisher = row.Field<long?>("Publisher");			
 
			if (lngPublisher.HasValue)
			{
				refPublisher = ObjectStore.Get<IfcOrganization>((int) lngPublisher, false, null);
			
			}
 
			long? lngVersionDate = row.Field<long?>("VersionDate");			
 
			if (lngVersionDate.HasValue)
			{
				refVersionDate = ObjectStore.Get<IfcCalendarDate>((int) lngVersionDate, false, null);
			
			}
 
			long? lngLibraryReference = row.Field<long?>("LibraryReference");			
 
			if (lngLibraryReference.HasValue)
			{
				aggLibraryReference = ObjectStore.Get<Aggregate<IfcLibraryReference>>((int) lngLibraryReference, false, null);			
			}
		}
		public IfcLibraryInformation():base()
		{
				
		}
	} 
}
