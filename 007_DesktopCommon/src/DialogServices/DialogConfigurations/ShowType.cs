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
		EquipmentTemplates

	}
}
