/*
 * Builds the list of attribute descriptions for standard rooms, from which the export and import
 * configuration is assembled. _BuildAttribs appends entries in a fixed order. First come the fixed
 * columns for function number, name and description, then one column per programmed room
 * description, then area and note. Next comes one column per zone when the user's room rights are
 * below 4, and three columns per equipment list type when equipment rights are below 4. Two
 * dependent-room counts close the list, and search separator entries split these groups. Every SQL
 * fragment uses r as the standard room alias and contains XX and YY prefixes, which this class
 * does not replace.
 */
#pragma warning disable 1591, 1573, 1570, 219, 162
namespace Torvoza.Galtenix.Classes
{
using System.Runtime.InteropServices;
using Frontend.Controls.WPF.GridListView;
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;


[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class StandardRoomAttributeBuilder : AttributeBuilder
{
    /// <summary>
    /// Default export prefix; the public setter lets callers change it, while reading is limited to
    /// this assembly.
    /// </summary>
    private string cExportPrefix = "standard_room";

    public StandardRoomAttributeBuilder(Project oProject) : base(oProject)
    {
    }

    /// <summary>
    /// Both prefixes return r, the alias used for the standard room row in every join and subquery
    /// below.
    /// </summary>
    internal override string SearchPrefix
    {
        get
        {
            return "r";
        }
    }

    internal override string ColumnPrefix
    {
        get
        {
            return "r";
        }
    }

    public override string ExportPrefix
    {
        internal get
        {
            return cExportPrefix;
        }

        set
        {
            cExportPrefix = value;
        }
    }

    /// <summary>
    /// Creates a list of allAttribInfo with all attributes that are needed to build the export configuration</summary>
    internal override __Array _BuildAttribs()
    {
        __Array aZones;
        __Array oStandardRoomProgrammedLevels;
        __Array aAllAttribInfo;
        __Array aPossibleValues;
        uint nZoneLevel;
        uint nZoneType;
        uint nCount;
        uint nTypeCount;
        __Symbol cNameCode;
        AllAttribInfo oAttribInfo;
        AllAttribInfoBasic oBasicInfo;
        var cLabel  = "";
        var cIFieldName  = "";
        var cSelect  = "";
        var cFrom  = "";
        aAllAttribInfo = new __Array(new __Usual[]{});
        VulcanRTFuncs.Functions.AAdd(aAllAttribInfo, __Usual.op_Implicit(new AllAttribInfoSearchSeparator()));
        // Of the fixed columns, only this code column has CanImportAttribute set.
        oBasicInfo = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_CODE"),1,new __Symbol("ROOMFUNCTIONNUMBER"),12,"CP","XX.room_func_no","room_func_no",3);
        VulcanRTFuncs.Functions.AAdd(aAllAttribInfo, __Usual.op_Implicit(oBasicInfo));
        oBasicInfo.CanImportAttribute = true;
		VulcanRTFuncs.Functions.AAdd(aAllAttribInfo, __Usual.op_Implicit(new AllAttribInfoBasic(Languages.Language.GetLang("LANG_STANDARDROOMNAME"),3,new __Symbol("NAME"),14,"C","XX.name","room_name",3)));
		VulcanRTFuncs.Functions.AAdd(aAllAttribInfo, __Usual.op_Implicit(new AllAttribInfoBasic(Languages.Language.GetLang("LANG_DESCRIPTION"),4,new __Symbol("DESCRIPTION"),10,"C","XX.description","",3)));
        // Read as a two-column array: element 0 of each row is the GroupElementCache, and element
        // 1 is the text used to name that row's join alias.
        oStandardRoomProgrammedLevels = oProject.RoomPreferencesManager.StandardRoomDescriptionAttributeNames;
        aPossibleValues = oStandardRoomProgrammedLevels;
        nCount = VulcanRTFuncs.Functions.ALen(oStandardRoomProgrammedLevels);
        // The loop runs from 1 like the runtime's arrays, so each index is reduced by one for
        // __GetElement.
        for (nZoneLevel = 1u; nZoneLevel <= nCount; nZoneLevel = nZoneLevel+1)
        {
            var oGroupElement = ((Domain.DynGui.GroupElementCache) __Usual.ToObject(oStandardRoomProgrammedLevels.__GetElement(new int[] { (int) nZoneLevel - 1, 0 })));
            cLabel = ((Domain.DynGui.DynDataCache) oGroupElement).Label;
            // Only the first field's ReadOnly flag decides whether the description column can be
            // imported.
            var lReadOnly = oGroupElement.Fields[0].ReadOnly;
            cNameCode = VulcanRTFuncs.Functions.String2Symbol("RoomDesc" + cLabel);
            // Each description joins its own standard_room_description alias, made from YYrd plus
            // element 1, and COALESCE turns a missing row into an empty string. For example, if
            // element 1 converts to the text 7, the alias is YYrd7 and the select is
            // COALESCE(YYrd7.value, '').
            cSelect = "COALESCE(YYrd" + VulcanRTFuncs.Functions.AsString(oStandardRoomProgrammedLevels.__GetElement(new int[] { (int) nZoneLevel - 1, 1 })) + ".value, \'\')";
            cIFieldName = "YYrd" + VulcanRTFuncs.Functions.AsString(oStandardRoomProgrammedLevels.__GetElement(new int[] { (int) nZoneLevel - 1, 1 }));
            // The ON clause ties the description row to r.id and leaves name as a ? placeholder,
            // so the statement needs a value bound for it.
            cFrom = "standard_room_description YYrd" + VulcanRTFuncs.Functions.AsString(oStandardRoomProgrammedLevels.__GetElement(new int[] { (int) nZoneLevel - 1, 1 }))
                + " ON (YYrd" + VulcanRTFuncs.Functions.AsString(oStandardRoomProgrammedLevels.__GetElement(new int[] { (int) nZoneLevel - 1, 1 }))
                + ".room = r.id AND YYrd" + VulcanRTFuncs.Functions.AsString(oStandardRoomProgrammedLevels.__GetElement(new int[] { (int) nZoneLevel - 1, 1 })) + ".name=?)";
            oAttribInfo = new AllAttribInfo(cLabel, 2, 4, cNameCode, 3, new __Symbol((string) null), __Usual.op_Implicit((object) null), 10, "C", cSelect, cIFieldName, cFrom, true, new __Array(new __Usual[]{cLabel}), null, 2);
            oAttribInfo.CustomImportAttribute = ((ImportAttribute) new RoomDescriptionImportAttribute(cLabel, cLabel, this.oProject));
            oAttribInfo.CanImportAttribute = !lReadOnly;
            VulcanRTFuncs.Functions.AAdd(aAllAttribInfo, __Usual.op_Implicit(oAttribInfo));
        }
        VulcanRTFuncs.Functions.AAdd(aAllAttribInfo, __Usual.op_Implicit(new AllAttribInfoBasic(Languages.Language.GetLang("LANG_STANDARDROM_AREA"),3,new __Symbol("PROGRAMMEDSQM"),8,"N","XX.programmed_sqm","",3)));
		VulcanRTFuncs.Functions.AAdd(aAllAttribInfo, __Usual.op_Implicit(new AllAttribInfoBasic(Languages.Language.GetLang("LANG_NOTE"),4,new __Symbol("NOTE"),15,"C","XX.room_note","",3)));
        // Zone columns are added only when RoomRights, read as an integer, is below 4.
        if (((int) this.oProject.User.RoomRights < 4))
        {
            LevelItem oZoneTopItem;
            oZoneTopItem = this.oProject.RoomPreferencesManager.GetZoneTopItem(true);
            aZones = oZoneTopItem.Children;
            nCount = VulcanRTFuncs.Functions.ALen(aZones);
            // The separator is added only when there is at least one zone, so no empty group
            // appears.
            if ((nCount != 0))
            {
                VulcanRTFuncs.Functions.AAdd(aAllAttribInfo, __Usual.op_Implicit(new AllAttribInfoSearchSeparator()));
            }
            LevelItem oPrefNameCode = null;
            for (nZoneLevel = 1u; nZoneLevel <= nCount; nZoneLevel = nZoneLevel+1)
            {
                oPrefNameCode = ((LevelItem) __Usual.ToObject(aZones.__GetElement((int) nZoneLevel - 1)));
                cLabel = oPrefNameCode.Name;
                cNameCode = VulcanRTFuncs.Functions.String2Symbol("Zone" + cLabel);
                // Zone aliases are numbered by loop position, so the first zone gives YYzone1 with
                // select YYzone1.zone, and the second gives YYzone2.
                cIFieldName = ((("YYzone") + VulcanRTFuncs.Functions.AsString(nZoneLevel)));
                cSelect = ((cIFieldName + (".zone")));
                cIFieldName = ((("YYzone") + VulcanRTFuncs.Functions.AsString(nZoneLevel)));
                cFrom = "zone_std_room_map " + cIFieldName + " ON (" + cIFieldName + ".room=r.id and " + cIFieldName + ".zone_type=?)";
                aPossibleValues = new __Array(new __Usual[]{});
                nTypeCount = VulcanRTFuncs.Functions.ALen(oPrefNameCode.Children);
                // The possible values are the NAME of each child of the zone item, in order. The
                // same array goes to both AllAttribInfo and StandardRoomZoneImportAttribute.
                for (nZoneType = 1u; nZoneType <= nTypeCount; nZoneType = nZoneType+1)
                {
                    VulcanRTFuncs.Functions.AAdd(aPossibleValues, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oPrefNameCode.Children.__GetElement((int) nZoneType - 1)), "NAME"));
                }
                oAttribInfo = new AllAttribInfo(cLabel, 2, 4, cNameCode, 3, new __Symbol((string) null), __Usual.op_Implicit((object) null), 10, "S", cSelect, cIFieldName, cFrom, true, new __Array(new __Usual[]{oPrefNameCode.Name}), aPossibleValues, 2);
                oAttribInfo.CustomImportAttribute = ((ImportAttribute) new StandardRoomZoneImportAttribute(cLabel, this.oProject, aPossibleValues));
                VulcanRTFuncs.Functions.AAdd(aAllAttribInfo, __Usual.op_Implicit(oAttribInfo));
            }
        }
        // This separator is added every time, even when no equipment columns follow.
        VulcanRTFuncs.Functions.AAdd(aAllAttribInfo, __Usual.op_Implicit(new AllAttribInfoSearchSeparator()));
        // With equipment rights below 4, each equipment list type adds three columns, none of them
        // importable: last change time, last changing user, and dependent room count.
        if (((int) this.oProject.User.EquipmentRights < 4))
        {
            foreach (var oType in this.oProject.RoomPreferencesManager.EquipmentListTypes)
            {
                cLabel = ((oType.Name + ((": " + Languages.Language.GetLang("LANG_CHANGED")))));
                cNameCode = VulcanRTFuncs.Functions.String2Symbol(((("EQUIPMENT_LIST_TYPE_MODIFIED" + VulcanRTFuncs.Functions.AsString(oType.Id)))));
                // ORDER BY version_start DESC LIMIT 1 picks the newest version row, and the type
                // id is written into the SQL text rather than bound. For example, Id 5 gives the
                // alias YYequipment_type_modified_5.
                cSelect = "(SELECT version_start FROM article_std_room_quantity_version where room_id=r.id and equipment_list_type_id=" + VulcanRTFuncs.Functions.AsString(oType.Id) + " ORDER BY version_start DESC LIMIT 1)";
                cIFieldName = ((("YYequipment_type_modified_") + VulcanRTFuncs.Functions.AsString(oType.Id)));
                oAttribInfo = new AllAttribInfo(cLabel, 3, 4, cNameCode, 3, new __Symbol((string) null), __Usual.op_Implicit((object) null), 12, "DT", cSelect, cIFieldName, "", true, null, aPossibleValues, 3);
                oAttribInfo.CanImportAttribute = false;
                VulcanRTFuncs.Functions.AAdd(aAllAttribInfo, __Usual.op_Implicit(oAttribInfo));
                cLabel = ((oType.Name + ((": " + Languages.Language.GetLang("LANG_CHANGED_BY")))));
                cNameCode = VulcanRTFuncs.Functions.String2Symbol(((("EQUIPMENT_LIST_TYPE_MODIFIED_BY" + VulcanRTFuncs.Functions.AsString(oType.Id)))));
                cSelect = "(SELECT username FROM article_std_room_quantity_version where room_id=r.id and equipment_list_type_id=" + VulcanRTFuncs.Functions.AsString(oType.Id) + " ORDER BY version_start DESC LIMIT 1)";
                cIFieldName = ((("YYequipment_type_modified_by_") + VulcanRTFuncs.Functions.AsString(oType.Id)));
                oAttribInfo = new AllAttribInfo(cLabel, 3, 4, cNameCode, 3, new __Symbol((string) null), __Usual.op_Implicit((object) null), 12, "C", cSelect, cIFieldName, "", true, null, aPossibleValues, 3);
                oAttribInfo.CanImportAttribute = false;
                VulcanRTFuncs.Functions.AAdd(aAllAttribInfo, __Usual.op_Implicit(oAttribInfo));
                cLabel = ((oType.Name + ((": " + Languages.Language.GetLang("LANG_COUNT_EQUIPMENT_DEPENDENT_ROOMS")))));
                cNameCode = VulcanRTFuncs.Functions.String2Symbol(((("EquipmentDependentRoomCount" + VulcanRTFuncs.Functions.AsString(oType.Id)))));
                // Counts the room_equipment_type rows that reference this standard room with this
                // equipment list type.
                cSelect = "(SELECT count(*) FROM room_equipment_type WHERE standard_room_id=r.id AND equipment_list_type_id = " + VulcanRTFuncs.Functions.AsString(oType.Id) + ")";
                cIFieldName = ((("YYequipment_type_count_") + VulcanRTFuncs.Functions.AsString(oType.Id)));
                oAttribInfo = new AllAttribInfo(cLabel, 2, 4, cNameCode, 3, new __Symbol((string) null), __Usual.op_Implicit((object) null), 12, "C", cSelect, cIFieldName, "", true, null, aPossibleValues, 2);
                oAttribInfo.CanImportAttribute = false;
                VulcanRTFuncs.Functions.AAdd(aAllAttribInfo, __Usual.op_Implicit(oAttribInfo));
            }
        }
        
		cSelect = "(SELECT count(id) FROM room WHERE rfp_standard_room=r.id)";
        oAttribInfo = new AllAttribInfo(Languages.Language.GetLang("LANG_COUNT_RFP_DEPENDENT_ROOMS"), 2, 4, new __Symbol("RFPDEPENDENTROOMCOUNT"), 3, new __Symbol((string) null), __Usual.op_Implicit((object) null), 12, "I", cSelect, "rfp_dependent_room_count", "", false, null, null, 2);
        oAttribInfo.CanImportAttribute = false;
        VulcanRTFuncs.Functions.AAdd(aAllAttribInfo, __Usual.op_Implicit(oAttribInfo));
        
		// Counts the rooms whose room_surface_treatment_standard_room points at this standard
		// room.
		cSelect = "(SELECT count(id) FROM room WHERE room_surface_treatment_standard_room=r.id)";
        oAttribInfo = new AllAttribInfo(Languages.Language.GetLang("LANG_COUNT_ROOM_TREATMENT_DEPENDENT_ROOMS"), 2, 4, new __Symbol("ROOMSURFACETREATMENTDEPENDENTROOMCOUNT"), 3, new __Symbol((string) null), __Usual.op_Implicit((object) null), 12, "I", cSelect, "room_surface_treatment_dependent_room_count", "", false, null, null, 2);
        oAttribInfo.CanImportAttribute = false;
        VulcanRTFuncs.Functions.AAdd(aAllAttribInfo, __Usual.op_Implicit(oAttribInfo));
        // Entries in the returned array keep the order in which columns and separators were
        // appended above.
        return aAllAttribInfo;
    }
}

}
#pragma warning restore 1591
