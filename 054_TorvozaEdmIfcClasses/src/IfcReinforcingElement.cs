/*
 * Abstract base that adds a SteelGrade label to the building element component columns.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public abstract class IfcReinforcingElement : IfcBuildingElementComponent
	{
		public IfcLabel SteelGrade
		{
			get;
			private set;
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			this.SteelGrade = (IfcLabel)row.Field<string>("SteelGrade");
		}
	}
}
