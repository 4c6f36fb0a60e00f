/*
 * Describes a software application by Version, ApplicationFullName and ApplicationIdentifier
 * strings in the Attributes map plus an ApplicationDeveloper organization reference. Instead of an
 * Unknown id, the reference field keeps the IfcOrganization object itself and passes it to
 * ObjectStore.Get on each read.
 */
using System.Runtime.Serialization;
using System;
using System.Data;

namespace Ifc.Base.IfcClasses
{
	[DataContract()]
	public partial class IfcApplication : Instance
	{ // Attributes
		public IfcLabel Version { get { return (IfcLabel)(string)Attributes["Version"]; } set { SetAttribute<string>("Version",(string)value); } } 
		public IfcLabel ApplicationFullName { get { return (IfcLabel)(string)Attributes["ApplicationFullName"]; } set { SetAttribute<string>("ApplicationFullName",(string)value); } } 
		public IfcIdentifier ApplicationIdentifier { get { return (IfcIdentifier)(string)Attributes["ApplicationIdentifier"]; } set { SetAttribute<string>("ApplicationIdentifier",(string)value); } } 
		/// <summary>
		/// The setter writes the organization through ObjectStore first, then caches the same
		/// object for later reads.
		/// </summary>
		private IfcOrganization refApplicationDeveloper;public IfcOrganization ApplicationDeveloper { get { if ( refApplicationDeveloper == null ) { return null; } return ObjectStore.Get<IfcOrganization>(refApplicationDeveloper); } set { ObjectStore.SetInstanceAttribute<IfcOrganization>(this, "ApplicationDeveloper",value); refApplicationDeveloper = value; } } 

		/// <summary>
		/// Only the developer reference is set here; the string values are read from the Attributes
		/// map, not from this method.
		/// </summary>
		protected override void LoadValues(DataRow row)
		{

			{ long? r = row.Field<long?>("ApplicationDeveloper"); if(r.HasValue) { refApplicationDeveloper = ObjectStore.Get<IfcOrganization>((int)r); } }
		}
	} // ENTITY
} // NAMESPACE
