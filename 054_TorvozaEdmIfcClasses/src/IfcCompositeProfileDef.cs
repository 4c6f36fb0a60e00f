/*
 * Loads a composite profile: the base profile loader runs first, then Label is read as text. The
 * Profiles key is resolved through ObjectStore to an aggregate of member profiles, which the
 * getter passes back through ObjectStore.Get.
 */
#pragma warning disable 1591
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public partial class IfcCompositeProfileDef : IfcProfileDef
	{
		private EdmAggregate<IfcProfileDef> aggProfiles;
		public EdmAggregate<IfcProfileDef> Profiles
		{
			get
			{
				if (this.aggProfiles == null) return null;
				return ObjectStore.Get<EdmAggregate<IfcProfileDef>>(this.aggProfiles);
			}
		}
		public IfcLabel Label { get; private set; }

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			this.Label = (IfcLabel)row.Field<string>("Label");
			var aggProfiles_Key = row.Field<int?>("Profiles");
			if (aggProfiles_Key.HasValue)
				this.aggProfiles = ObjectStore.Get<EdmAggregate<IfcProfileDef>>(aggProfiles_Key.Value);
		}
	}
}
