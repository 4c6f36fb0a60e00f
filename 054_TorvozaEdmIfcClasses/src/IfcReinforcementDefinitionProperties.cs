/*
 * On top of the property set definition columns, loads a definition type label and an aggregate of
 * section reinforcement properties, resolved by key through ObjectStore.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcReinforcementDefinitionProperties : IfcPropertySetDefinition
	{
		private EdmAggregate<IfcSectionReinforcementProperties> aggReinforcementSectionDefinitions;
		public IfcLabel DefinitionType
		{
			get;
			private set;
		}

		public EdmAggregate<IfcSectionReinforcementProperties> ReinforcementSectionDefinitions
		{
			get
			{
				if (this.aggReinforcementSectionDefinitions != null)
				{
					return ObjectStore.Get<EdmAggregate<IfcSectionReinforcementProperties>>(this.aggReinforcementSectionDefinitions);
				}
				return null;
			}
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			this.DefinitionType = (IfcLabel)row.Field<string>("DefinitionType");
			// When the key column is DBNull, the aggregate stays null and
			// ReinforcementSectionDefinitions returns null.
			int? num = row.Field<int?>("ReinforcementSectionDefinitions");
			if (num.HasValue)
			{
				this.aggReinforcementSectionDefinitions = ObjectStore.Get<EdmAggregate<IfcSectionReinforcementProperties>>(num.Value, false);
			}
		}
	}
}
