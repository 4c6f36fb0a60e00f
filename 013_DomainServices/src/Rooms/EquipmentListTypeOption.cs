/*
 * Wraps an equipment list type as a conversion option by copying its id and name, with template
 * type "E".
 */
namespace Domain.Services.Rooms
{
	public class EquipmentListTypeOption : IConversionTypeOption
	{
		public int Id { get; }
		public string Label { get; }
		public string TemplateType { get { return "E"; } }

		public EquipmentListTypeOption(EquipmentListType equipmentListType)
		{
			this.Id = equipmentListType.Id;
			this.Label = equipmentListType.Name;
		}
	}
}
