/*
 * Builds a context menu of open, create and delete entries for one equipment list type across a
 * set of selected rooms. The constructor stores the list type and the rooms before calling
 * BuildMenu, which reads both at once. BuildMenu asks each room for its equipment type under the
 * list type and tracks whether any room has equipment and whether all rooms agree. It enables
 * entries from those results, and adds create and delete entries only when the user holds
 * permission level 2 on every responsibility of the list type. ActivateSubMenuOptions maps a
 * single equipment type to the create entries it allows, and GetListTypeIndex supplies the CTRL
 * digit shown on the open entry.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using Vulcan;

using Languages;
using Library;
namespace Vo.ProjectLibrary
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public partial class EquipmentCreationMenu : DynamicMenu
    {
        public EquipmentCreationMenu(params Vulcan.__Usual[] args) : base(args) { }
        /// <summary>
        /// VO's Init as the room lists create it: the open/create/delete entries of one equipment
        /// list type for the selected rooms.
        /// </summary>
        public EquipmentCreationMenu(Torvoza.Galtenix.Classes.Project oProject, int nPermissionGroup, Domain.EquipmentListType oListType, __Array aRooms)
            : base(oProject, nPermissionGroup)
        {
            this.oListType = oListType;
            this.aRooms = aRooms;
            // BuildMenu reads oListType and aRooms, so both assignments above must come first.
            this.BuildMenu(null);
        }

        /// <summary>
        /// The list type's 1-based place among the project's equipment list types: CTRL with that
        /// digit opens its list (the room list windows' key handling).
        /// </summary>
        public virtual int GetListTypeIndex()
        {
            // This is a linear search by Id that returns a 1-based position: a list type third in
            // the project's list gives 3. When no Id matches it returns 0, and the open entry then
            // reads "CTRL + 0".
            IList<Domain.EquipmentListType> aListTypes = oProject.RoomPreferencesManager.EquipmentListTypes;
            for (int i = 0; i < aListTypes.Count; i++)
            {
                if (aListTypes[i].Id == oListType.Id)
                {
                    return i + 1;
                }
            }
            return 0;
        }

        protected Domain.EquipmentListType oListType;
        
        protected __Array aRooms;
        
        /// <summary>
        /// Rebuilds the menu to adapt it to current permissions
        /// </summary>
        public override void BuildMenu(__Array aAID) 
        {
            // Rebuilds the menu to adapt it to current permissions
            Int32 nEquipment = 0, nCount = 0, nTemp = 0 ;
            // lSame starts true and becomes false as soon as one room's type differs from the
            // previous room's type.
            Boolean lSame = true ;
            Boolean lEquipment = false ;
            Int32 nRooms = (Int32)ALen(aRooms) ;
            // This seeds nEquipment from the first room, so the first loop pass compares room 1
            // with itself and never clears lSame. It assumes aRooms holds at least one room.
            nEquipment = (Int32)Send(aRooms.__GetElement(0), new __Symbol("EquipmentTypeFor"), __Usual.op_Implicit(oListType)) ;
            for (nCount = 1; nCount <= nRooms; nCount++)
            {
                // Each room is compared with the room before it. For types 2, 2, 3, lSame turns
                // false at the third room, and lEquipment turns true because a type is above 0.
                nTemp = ((Torvoza.Galtenix.Classes.Room)__Usual.ToObject(aRooms.__GetElement(nCount - 1))).EquipmentTypeFor(oListType) ;
                if (nTemp > 0) 
                {
                    lEquipment = true ;
                }
                
                if (nTemp != nEquipment) 
                {
                    lSame = false ;
                }
                
                // The value is carried forward, so after the loop nEquipment holds the last room's
                // type, which is the shared type when lSame is still true.
                nEquipment = nTemp ;
            }
            // For a single room, the two open entries are enabled when its type is above 0 and the
            // standard-room entry only when it is above 1. For example, type 1 enables opening but
            // not the standard room.
            if (nRooms == 1) 
            {
                AppendItemFor(new __Symbol("OPENROOMARTICLEQUANTITYWINDOW"), string.Concat(Language.GetLang(@"LANG_OPEN"), "\tCTRL + ", GetListTypeIndex()), oListType, nEquipment > 0, 3) ;
                AppendItemFor(new __Symbol("OPENROOMARTICLEQUANTITYWINDOWNEWWINDOW"), Language.GetLang(@"LANG_OPEN") + " - " + Language.GetLang(@"LANG_EQUIPMENT_IN_ROOM_NEW_WINDOW"), oListType, nEquipment > 0, 3) ;
                AppendItem(-1, 2) ;
                AppendItemFor(new __Symbol("OPENSTDROOMARTICLEQUANTITYWINDOW"), Language.GetLang(@"LANG_OPEN_STANDARDROOM"), oListType, nEquipment > 1, 3) ;
            }
            else 
            {
                // With several rooms selected, all open entries are added but disabled.
                AppendItemFor(new __Symbol("OPENROOMARTICLEQUANTITYWINDOW"), string.Concat(Language.GetLang(@"LANG_OPEN"), "\tCTRL + ", GetListTypeIndex()), oListType, false, 3) ;
                AppendItemFor(new __Symbol("OPENROOMARTICLEQUANTITYWINDOWNEWWINDOW"), Language.GetLang(@"LANG_OPEN") + " - " + Language.GetLang(@"LANG_EQUIPMENT_IN_ROOM_NEW_WINDOW"), oListType, false, 3) ;
                AppendItem(-1, 2) ;
                AppendItemFor(new __Symbol("OPENSTDROOMARTICLEQUANTITYWINDOW"), Language.GetLang(@"LANG_OPEN_STANDARDROOM"), oListType, false, 3) ;
            }
            Boolean lEnable = true ;
            // Any responsibility without permission level 2 clears lEnable; an empty
            // Responsibilities list leaves it true.
            foreach (String cResponsibility in oListType.Responsibilities) 
            {
                if (!oProject.User.HasResponsibilityPermission(cResponsibility, 2)) 
                {
                    lEnable = false ;
                }
            }
                
            if (lEnable) 
            {
                AppendItem(-1, 2) ;
                if (nRooms == 1) 
                {
                    ActivateSubMenuOptions(nEquipment) ;
                }
                else 
                {
                    // When all rooms share one type, they get the same create options as a single
                    // room with that type.
                    if (lSame) 
                    {
                        ActivateSubMenuOptions(nEquipment) ;
                    }
                    else 
                    {
                        // When the rooms have mixed types, all four create entries are added
                        // disabled.
                        AppendItemFor(new __Symbol("CREATEUNIQUEEQUIPMENT"), Language.GetLang(@"LANG_CREATE_UNIQUE_EQUIPMENT"), oListType, false, 2) ;
                        AppendItemFor(new __Symbol("CREATESTANDARDEQUIPMENT"), Language.GetLang(@"LANG_CREATE_STANDARD_EQUIPMENT"), oListType, false, 2) ;
                        AppendItemFor(new __Symbol("CREATEDERIVEDEQUIPMENT"), Language.GetLang(@"LANG_CREATE_DERIVED_EQUIPMENT"), oListType, false, 2) ;
                        AppendItemFor(new __Symbol("CREATECOPIEDEQUIPMENT"), Language.GetLang(@"LANG_CREATE_COPIED_EQUIPMENT"), oListType, false, 2) ;
                    }
                }
                // Delete is enabled if at least one room has equipment, even when the types are
                // mixed.
                AppendItemFor(new __Symbol("DELETEEQUIPMENT"), Language.GetLang(@"LANG_DELETE_EQUIPMENT"), oListType, lEquipment, 2) ;
                
            }
        }
        
        /// <summary>
        /// Add menu items for equipment lists in this method to adapt the usage to different behaviors
        /// </summary>
        /// <param name="nEquipment" />
        public virtual void ActivateSubMenuOptions(Int32 nEquipment) 
        {
            // Traced per type: 0 enables all four entries; 1 enables only copied; 2 enables
            // unique, derived and copied; 3 enables unique, standard and copied. The copied entry
            // is enabled for every type.
            AppendItemFor(new __Symbol("CREATEUNIQUEEQUIPMENT"), Language.GetLang(@"LANG_CREATE_UNIQUE_EQUIPMENT"), oListType, nEquipment != 1, 2) ;
            AppendItemFor(new __Symbol("CREATESTANDARDEQUIPMENT"), Language.GetLang(@"LANG_CREATE_STANDARD_EQUIPMENT"), oListType, nEquipment == 3 || nEquipment == 0, 2) ;
            AppendItemFor(new __Symbol("CREATEDERIVEDEQUIPMENT"), Language.GetLang(@"LANG_CREATE_DERIVED_EQUIPMENT"), oListType, nEquipment == 2 || nEquipment == 0, 2) ;
            AppendItemFor(new __Symbol("CREATECOPIEDEQUIPMENT"), Language.GetLang(@"LANG_CREATE_COPIED_EQUIPMENT"), oListType, true, 2) ;
        }
    }
}
