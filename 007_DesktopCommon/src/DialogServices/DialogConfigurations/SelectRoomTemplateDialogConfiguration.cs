/*
 * Template dialog configuration that adds a settable flag for showing the equipment list.
 */
namespace Desktop.Common.DialogServices.DialogConfigurations
{
	public class SelectRoomTemplateDialogConfiguration : TemplateDialogConfigurationBase
	{
		public bool ShowEquipmentList { get; set; }
	}
}
