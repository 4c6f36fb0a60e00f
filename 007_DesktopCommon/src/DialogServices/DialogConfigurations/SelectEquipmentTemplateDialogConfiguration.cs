/*
 * Holds the equipment list type a template selection dialog uses; it is fixed at construction.
 */
using Domain;

namespace Desktop.Common.DialogServices.DialogConfigurations
{
	public class SelectEquipmentTemplateDialogConfiguration : TemplateDialogConfigurationBase
	{
		public SelectEquipmentTemplateDialogConfiguration(EquipmentListType type)
		{
			Type = type;
		}
		public EquipmentListType Type { get; }
	}
}
