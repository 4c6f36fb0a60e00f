/*
 * Organization record with an identifier, a name and a description read as text, plus five
 * aggregate handles for roles, addresses, two relationship sets and person-and-organization links.
 * LoadValues reads everything straight from the row with no base step and fetches each aggregate
 * from ObjectStore by its integer key. Each getter returns null when its key column was null and
 * otherwise passes the stored aggregate back to ObjectStore.
 */
using System.Data;
using Torvoza.Edm.Exceptions;


namespace Torvoza.Edm.IfcClasses
{
	public class IfcOrganization : EdmInstance, IfcActorSelect, IfcObjectReferenceSelect
	{
		public IfcIdentifier Id { get; private set; }
		public IfcLabel Name { get; private set; }
		public IfcText Description { get; private set; }
		private EdmAggregate<IfcActorRole> aggRoles = null;
		public EdmAggregate<IfcActorRole> Roles
		{
			get
			{
				if (aggRoles == null) return null;
				else return ObjectStore.Get<EdmAggregate<IfcActorRole>>(aggRoles);
			}
		}
		private EdmAggregate<IfcAddress> aggAddresses = null;
		public EdmAggregate<IfcAddress> Addresses
		{
			get
			{
				if (aggAddresses == null) return null;
				else return ObjectStore.Get<EdmAggregate<IfcAddress>>(aggAddresses);
			}
		}
		/// <summary>
		/// IsRelatedBy and Relates both hold IfcOrganizationRelationship aggregates but come from
		/// separate columns, so swapping the column names swaps the two sets.
		/// </summary>
		private EdmAggregate<IfcOrganizationRelationship> invAggIsRelatedBy = null;
		public EdmAggregate<IfcOrganizationRelationship> IsRelatedBy
		{
			get
			{
				if (invAggIsRelatedBy == null) return null;
				else return ObjectStore.Get<EdmAggregate<IfcOrganizationRelationship>>(invAggIsRelatedBy);
			}
		}
		private EdmAggregate<IfcOrganizationRelationship> invAggRelates = null;
		public EdmAggregate<IfcOrganizationRelationship> Relates
		{
			get
			{
				if (invAggRelates == null) return null;
				else return ObjectStore.Get<EdmAggregate<IfcOrganizationRelationship>>(invAggRelates);
			}
		}
		private EdmAggregate<IfcPersonAndOrganization> invAggEngages = null;
		public EdmAggregate<IfcPersonAndOrganization> Engages
		{
			get
			{
				if (invAggEngages == null) return null;
				else return ObjectStore.Get<EdmAggregate<IfcPersonAndOrganization>>(invAggEngages);
			}
		}
		protected override void LoadValues(System.Data.DataRow row)
		{
			this.Id = (IfcIdentifier)row.Field<string>("Id");
			this.Name = (IfcLabel)row.Field<string>("Name");
			this.Description = (IfcText)row.Field<string>("Description");
			// Each key is read as int?, so a DBNull cell becomes null and its aggregate field
			// stays null without any ObjectStore call.
			int? keyRoles = row.Field<int?>("Roles");
			if (keyRoles.HasValue) this.aggRoles = ObjectStore.Get<EdmAggregate<IfcActorRole>>(keyRoles.Value, false);
			int? keyAddresses = row.Field<int?>("Addresses");
			if (keyAddresses.HasValue) this.aggAddresses = ObjectStore.Get<EdmAggregate<IfcAddress>>(keyAddresses.Value, false);
			int? keyIsRelatedBy = row.Field<int?>("IsRelatedBy");
			if (keyIsRelatedBy.HasValue) this.invAggIsRelatedBy = ObjectStore.Get<EdmAggregate<IfcOrganizationRelationship>>(keyIsRelatedBy.Value, false);
			int? keyRelates = row.Field<int?>("Relates");
			if (keyRelates.HasValue) this.invAggRelates = ObjectStore.Get<EdmAggregate<IfcOrganizationRelationship>>(keyRelates.Value, false);
			int? keyEngages = row.Field<int?>("Engages");
			if (keyEngages.HasValue) this.invAggEngages = ObjectStore.Get<EdmAggregate<IfcPersonAndOrganization>>(keyEngages.Value, false);
		}
	}
}
