/*
 * Ownership and change record loaded with no base step. It holds two enums parsed by name, two
 * timestamps from integer columns, and four references to owning and last modifying users and
 * applications. Each reference key is looked up in ObjectStore during load and handed back to
 * ObjectStore by its getter. A getter returns null when its key column was null. The four
 * reference columns are read independently, so any mix of them may be null.
 */
using System;
using System.Data;
using Torvoza.Edm.Exceptions;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcOwnerHistory : EdmInstance
	{
		public IfcStateEnum State { get; private set; }
		public IfcChangeActionEnum ChangeAction { get; private set; }
		public IfcTimeStamp LastModifiedDate { get; private set; }
		public IfcTimeStamp CreationDate { get; private set; }
		private IfcPersonAndOrganization refOwningUser = null;
		public IfcPersonAndOrganization OwningUser
		{
			get
			{
				if (refOwningUser == null) return null;
				else return ObjectStore.Get<IfcPersonAndOrganization>(refOwningUser);
			}
		}
		private IfcApplication refOwningApplication = null;
		public IfcApplication OwningApplication
		{
			get
			{
				if (refOwningApplication == null) return null;
				else return ObjectStore.Get<IfcApplication>(refOwningApplication);
			}
		}
		private IfcPersonAndOrganization refLastModifyingUser = null;
		public IfcPersonAndOrganization LastModifyingUser
		{
			get
			{
				if (refLastModifyingUser == null) return null;
				else return ObjectStore.Get<IfcPersonAndOrganization>(refLastModifyingUser);
			}
		}
		private IfcApplication refLastModifyingApplication = null;
		public IfcApplication LastModifyingApplication
		{
			get
			{
				if (refLastModifyingApplication == null) return null;
				else return ObjectStore.Get<IfcApplication>(refLastModifyingApplication);
			}
		}
		protected override void LoadValues(System.Data.DataRow row)
		{
			string stringState = row.Field<string>("State");
			// State and ChangeAction keep their enum defaults when the text is null or empty, so a
			// blank cell reads back as the value 0 of that enum type.
			if (!string.IsNullOrEmpty(stringState)) this.State = (IfcStateEnum) Enum.Parse(typeof(IfcStateEnum), stringState);
			string stringChangeAction = row.Field<string>("ChangeAction");
			if (!string.IsNullOrEmpty(stringChangeAction)) this.ChangeAction = (IfcChangeActionEnum) Enum.Parse(typeof(IfcChangeActionEnum), stringChangeAction);
			// Both dates are read as int? and pass through the IfcTimeStamp conversion, so a
			// DBNull cell reaches that conversion as null.
			this.LastModifiedDate = (IfcTimeStamp)row.Field<int?>("LastModifiedDate");
			this.CreationDate = (IfcTimeStamp)row.Field<int?>("CreationDate");
			int? keyOwningUser = row.Field<int?>("OwningUser");
			// Users are IfcPersonAndOrganization records and applications are IfcApplication
			// records, each fetched with the same keyed ObjectStore call.
			if (keyOwningUser.HasValue) this.refOwningUser = ObjectStore.Get<IfcPersonAndOrganization>(keyOwningUser.Value, false);
			int? keyOwningApplication = row.Field<int?>("OwningApplication");
			if (keyOwningApplication.HasValue) this.refOwningApplication = ObjectStore.Get<IfcApplication>(keyOwningApplication.Value, false);
			int? keyLastModifyingUser = row.Field<int?>("LastModifyingUser");
			if (keyLastModifyingUser.HasValue) this.refLastModifyingUser = ObjectStore.Get<IfcPersonAndOrganization>(keyLastModifyingUser.Value, false);
			int? keyLastModifyingApplication = row.Field<int?>("LastModifyingApplication");
			if (keyLastModifyingApplication.HasValue) this.refLastModifyingApplication = ObjectStore.Get<IfcApplication>(keyLastModifyingApplication.Value, false);
		}
	}
}
