/*
 * Builds the equipment menu for one room and list type. The value from oRoom.EquipmentTypeFor
 * decides which entries are enabled. Open entries always appear; create and delete entries appear
 * only when the user has permission level 2 on every responsibility of the list type. For example,
 * a value of 2 enables both open entries, the standard open entry, unique, derived, copied and
 * delete, but not standard creation.
 */
using Vulcan;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language.Language;

public partial class EquipmentCreationMenu : DynamicMenu {
	protected EquipmentListType oListType;
	protected Room oRoom;

	public override void BuildMenu(__Array aAID){
		int nEquipmentCount = oRoom.EquipmentTypeFor(oListType);
		
		// The shortcut text shown ends with the index from GetListTypeIndex.
		this.AppendItemFor(new __Symbol("OPENROOMARTICLEQUANTITYWINDOW"), Language.GetLang("LANG_OPEN") + " - " + Language.GetLang("LANG_EQUIPMENT_IN_ROOM") + "\tCTRL + " + this.GetListTypeIndex(), oListType, (nEquipmentCount > 0), 3);
		this.AppendItemFor(new __Symbol("OPENROOMARTICLEQUANTITYWINDOWNEWWINDOW"), Language.GetLang("LANG_OPEN") + " - " + Language.GetLang("LANG_EQUIPMENT_IN_ROOM_NEW_WINDOW"), oListType, (nEquipmentCount > 0), 3);
		
		this.AppendItem(new __Usual[] { -1, 2 });
		
		// The standard-equipment entry needs a value above 1, not just above 0.
		this.AppendItemFor(new __Symbol("OPENSTDROOMARTICLEQUANTITYWINDOW"), Language.GetLang("LANG_OPEN") + " - " + Language.GetLang("LANG_STD_EQUIPMENT"), oListType, (nEquipmentCount > 1), 3);
		
		bool lMayEdit = true;
		// A single missing responsibility permission hides all edit entries; an empty
		// responsibility list leaves editing allowed.
		foreach (string cResponsibility in oListType.Responsibilities) {
			if (!oProject.User.HasResponsibilityPermission(cResponsibility, 2)) {
				lMayEdit = false;
			}
		}
		
		if (lMayEdit) {
			this.AppendItem(new __Usual[] { -1, 2 });
			
			this.AppendItemFor(new __Symbol("CREATEUNIQUEEQUIPMENT"), Language.GetLang("LANG_CREATE_UNIQUE_EQUIPMENT"), oListType, nEquipmentCount != 1, 2);
			// Standard creation is enabled only for the values 3 and 0, and derived creation only
			// for 2 and 0; copying is always enabled.
			this.AppendItemFor(new __Symbol("CREATESTANDARDEQUIPMENT"), Language.GetLang("LANG_CREATE_STANDARD_EQUIPMENT"), oListType, nEquipmentCount == 3 || nEquipmentCount == 0, 2);
			this.AppendItemFor(new __Symbol("CREATEDERIVEDEQUIPMENT"), Language.GetLang("LANG_CREATE_DERIVED_EQUIPMENT"), oListType, nEquipmentCount == 2 || nEquipmentCount == 0, 2);
			this.AppendItemFor(new __Symbol("CREATECOPIEDEQUIPMENT"), Language.GetLang("LANG_CREATE_COPIED_EQUIPMENT"), oListType, true, 2);
			this.AppendItemFor(new __Symbol("DELETEEQUIPMENT"), Language.GetLang("LANG_DELETE_EQUIPMENT"), oListType, nEquipmentCount > 0, 2);
		}
	}
}
