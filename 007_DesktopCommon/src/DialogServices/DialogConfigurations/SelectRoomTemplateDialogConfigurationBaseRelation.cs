/*
 * Template dialog configuration that carries a room template, the chosen equipment list types, and
 * flags for copying standard area, template name and RDS.
 */
using System.Collections.Generic;
using Domain;

namespace Desktop.Common.DialogServices.DialogConfigurations
{
	public class SelectRoomTemplateDialogConfigurationBaseRelation : TemplateDialogConfigurationBase
	{
		public RoomTemplate RoomTemplate { get; set; }

		public List<EquipmentListType> SelectedEquipmentListTypes { get; set; }

		public bool CopyStandardArea { get; set; }
		public bool CopyTemplateName { get; set; }
		public bool CopyRDS { get; set; }
	}
}
