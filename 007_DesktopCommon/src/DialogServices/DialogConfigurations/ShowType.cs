namespace Desktop.Common.DialogServices.DialogConfigurations
{
	public enum ShowType
	{
		/// <summary>
		/// Selects which kinds of template a dialog lists, with All covering every kind.
		/// </summary>
		All,
		Templates,
		RDSTemplates,
		EquipmentTemplates,
		// No kind chosen yet; the templates without an equipment list (standard and RDS).
		None,
		OnlyRoom,

		// The names callers in other parts give the same kinds: standard templates (no template
		// type), RDS templates (type "R"), equipment templates (type "E"), rooms and equipment
		// lists together.
		StandardRoom = Templates,
		Standard = Templates,
		RdsTemplate = RDSTemplates,
		Unique = RDSTemplates,
		EquipmentTemplate = EquipmentTemplates,
		Room = EquipmentTemplates,
		RoomAndEquipmentlist = All
	}
}
