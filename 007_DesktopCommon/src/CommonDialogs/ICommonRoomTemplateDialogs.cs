/*
 * Contract for room template selection dialogs, each driven by its own configuration object. Three
 * of them return the chosen RoomTemplate, while the relation variant returns only a bool.
 */
namespace Desktop.Common.CommonDialogs
{
	using Desktop.Common.DialogServices.DialogConfigurations;
	using Domain;

	public interface ICommonRoomTemplateDialogs
	{
		RoomTemplate SelectEquipmentTemplate(SelectEquipmentTemplateDialogConfiguration request);
		RoomTemplate SelectRDSTemplate(SelectRDSTemplateDialogConfiguration request);
		bool SelectRoomTemplateRelation(SelectRoomTemplateDialogConfigurationBaseRelation request);
		RoomTemplate SelectRoomTemplate(SelectRoomTemplateDialogConfiguration request);
	}
}
