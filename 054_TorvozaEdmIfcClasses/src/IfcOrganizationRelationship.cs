/*
 * Relationship between one relating organization and an aggregate of related ones, plus a name and
 * a description. Both links are fetched from ObjectStore by integer key during LoadValues, which
 * reads the row with no base step. The getters return null for a missing key or otherwise hand the
 * stored value back to ObjectStore.
 */
using System.Data;
using Torvoza.Edm.Exceptions;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcOrganizationRelationship : EdmInstance
	{
		public IfcLabel Name { get; private set; }
		public IfcText Description { get; private set; }
		private IfcOrganization refRelatingOrganization = null;
		public IfcOrganization RelatingOrganization
		{
			get
			{
				if (refRelatingOrganization == null) return null;
				else return ObjectStore.Get<IfcOrganization>(refRelatingOrganization);
			}
		}
		private EdmAggregate<IfcOrganization> aggRelatedOrganizations = null;
		public EdmAggregate<IfcOrganization> RelatedOrganizations
		{
			get
			{
				if (aggRelatedOrganizations == null) return null;
				else return ObjectStore.Get<EdmAggregate<IfcOrganization>>(aggRelatedOrganizations);
			}
		}
		protected override void LoadValues(System.Data.DataRow row)
		{
			this.Name = (IfcLabel)row.Field<string>("Name");
			this.Description = (IfcText)row.Field<string>("Description");
			int? keyRelatingOrganization = row.Field<int?>("RelatingOrganization");
			// The relating side is a single IfcOrganization while the related side is an
			// EdmAggregate of them, each with its own key column.
			if (keyRelatingOrganization.HasValue) this.refRelatingOrganization = ObjectStore.Get<IfcOrganization>(keyRelatingOrganization.Value, false);
			int? keyRelatedOrganizations = row.Field<int?>("RelatedOrganizations");
			if (keyRelatedOrganizations.HasValue) this.aggRelatedOrganizations = ObjectStore.Get<EdmAggregate<IfcOrganization>>(keyRelatedOrganizations.Value, false);
		}
	}
}
