/*
 * Builds the room search fields. It starts from the room manager's own search attributes. A
 * separator is added for users without full room or surface treatment rights, and the RFP field
 * picker is added when room rights are below full. Article and occurrence spec pickers are added
 * only when the project has equipment list types.
 */
using VulcanRTFuncs;
using Library;
using Vo.ProjectLibrary;

using Languages;
using Torvoza.Galtenix.Classes;
using Vulcan;
using static VulcanRTFuncs.Functions;
using static Library.Functions;
using UserAccessRight = Domain.PermissionLevel;

public class RoomSearchViewWindow : AbstractSearchViewWindow
{
	// VO's Init(oOwner, oProject): the saved searches and their kind are the room manager's.
	public RoomSearchViewWindow(params Vulcan.__Usual[] args) : base(args) { oManager = oProject.RoomManager; }
    public override void BuildSearchFields(params __Usual[] _)
    {
        RoomManager oManager;
        __Array aSpecialFields;

        // The array is recreated on each call, so repeated builds do not append duplicates.
        this.aSearchFields = new __Array();
        oManager = (RoomManager)this.oProject.RoomManager;
        aSpecialFields = oManager.SearchAttribs();
        AAppend(this.aSearchFields, aSpecialFields);

        // The separator needs only one of the two rights to be below full, but the RFP entry is
        // added only when room rights are below full.
        if (oProject.User.RoomRights < UserAccessRight.Full || oProject.User.RoomSurfaceTreatmentRights < UserAccessRight.Full)
        {
            AAdd(aSearchFields, Vulcan.__Usual.op_Implicit(new SearchSeparatorAttribute()));

            if (oProject.User.RoomRights < UserAccessRight.Full)
                AAdd(aSearchFields, Vulcan.__Usual.op_Implicit(new RFPSearchAttribute(oProject, Language.GetLang("LANG_CHOOSE_RFP_SPESIFICATION"))));
        }

        if (oProject.RoomPreferencesManager.EquipmentListTypes.Count > 0)
        {
            AAdd(aSearchFields, Vulcan.__Usual.op_Implicit(new RoomArticleSpecSearchAttribute(oProject, Language.GetLang("LANG_CHOOSE_ARTICLE_SPESIFICATION"))));
            // "r.id" matches the room table alias r that the RFP join also uses.
            AAdd(aSearchFields, Vulcan.__Usual.op_Implicit(new OccurrenceSpecSearchAttribute(oProject, Language.GetLang("LANG_CHOOSE_OCCURRENCE_SPECIFICATION"),"r.id", "room_id")));
        }
    }
}
