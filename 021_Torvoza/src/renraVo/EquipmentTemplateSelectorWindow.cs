/*
 * Lists equipment templates, which are standard rooms of template type "E" belonging to one
 * equipment list type, and lets the user add, copy, delete and search them. The constructor works
 * out once whether the user may edit this list and hands that flag to the context menu; MenuInit
 * later uses the same flag to enable or disable the edit commands. _BuildQuery assembles a
 * parameterised SQL statement and appends a value to aParams for each placeholder, in the order
 * the placeholders appear. The nested codeblock supplies the room-id values for that query.
 */
using Torvoza.Galtenix.Classes;
using Vulcan.VO;
using VulcanRTFuncs;
using Vulcan;
using Library;
using renraVo;
using Vo.ProjectLibrary;
using Vo.Library;
using Domain;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;
using Usual = Vulcan.__Usual;
using TemplateWindow = Torvoza.Galtenix.Desktop.TemplateWindow;

namespace renraVo
{
    public class EquipmentTemplateSelectorWindow : TemplateSelectorWindow
    {
        /// <summary>
        /// Supplies the id used when new templates are created and when queries are filtered.
        /// </summary>
        private EquipmentListType oEquipmentListType;
        /// <summary>
        /// True when the user may edit this equipment list. It is fixed in the constructor and read
        /// by the context menu and MenuInit.
        /// </summary>
        private bool lHasLimitedPermission;

        public EquipmentTemplateSelectorWindow(TemplateWindow oOwner, Project oProject, EquipmentListType oEquipmentListType)
            : base(oOwner, oProject)
        {
            // Starts false, so a list with responsibilities but no permitted one stays read-only.
            lHasLimitedPermission = false;

            // With no responsibilities, the user's overall equipment rights decide. Converted to
            // an integer, they must be at most 2.
            if (oEquipmentListType.Responsibilities.Count == 0)
            {
                //Read/Write permission to all Equipments in EquipmentList
                lHasLimitedPermission = (int)this.oProject.User.EquipmentRights <= 2;
            }
            else
            {
                //Make sure the user has permission to at least one of the 
                //responsibilities, else the list will be read-only
                foreach (string sResponsibility in oEquipmentListType.Responsibilities)
                {
                    // One matching responsibility is enough, so the loop stops at the first hit.
                    // Later responsibilities are not checked.
                    if (this.oProject.User.HasResponsibilityPermission(sResponsibility, 2))
                    {
                        lHasLimitedPermission = true;
                        break;
                    }
                }
            }

            this.oEquipmentListType = oEquipmentListType;
            // The menu is built after lHasLimitedPermission is set, because it receives the flag
            // as an argument.
            this.Menu = new EquipmentTemplateContextMenu(this.oProject, 2, lHasLimitedPermission);
            this.ListView.ContextMenu = this.Menu;
            // The toolbar is read from the menu's late-bound "Toolbar" variable, so it matches the
            // menu just attached.
            this.ToolBar = (Vulcan.VO.ToolBar)IVarGet(Usual.ToObject(this.Menu), "Toolbar");
            // The single placeholder takes the equipment list type id.
            cQuery = "SELECT * FROM standard_room WHERE template_type='E' AND equipment_list_type_id = ? ORDER BY room_func_no";
            // Images are loaded before the first refresh so rows have icons when they are drawn.
            PopulateImageList();
            RefreshListView();
        }

        public override void AddMenuCommand()
        {
            // Id 0 creates a new record. It is added to the list only if Save reports success, so
            // a failed save leaves the view unchanged.
            StandardRoom oStandard = new StandardRoom(0, oProject);
            oStandard.TemplateType = TemplateType;
            oStandard.EquipmentListTypeId = oEquipmentListType.Id;


             if (oStandard.Save()) 
                 Add(oStandard);

        }

        [ClipperCallingConvention(new string[] { })]
        public override void Delete(params Usual[] a)
        {
            // Without full ReadWrite equipment rights the call does nothing, with no message. Any
            // arguments passed in are not forwarded.
            if (oProject.User.EquipmentRights == Domain.PermissionLevel.ReadWrite)
            {
                base.Delete();
            }
        }

        public virtual void CopyEquipmentTemplate()
        {
            // Needs both a selected template and ReadWrite equipment rights. If either is missing,
            // nothing is copied.
            if (!oSelectedStandardRoom.Empty() && oProject.User.EquipmentRights == Domain.PermissionLevel.ReadWrite)
                CopyTemplate(oSelectedStandardRoom.ID, oSelectedStandardRoom.Name);
        }

        public override string TemplateType
        {
            get
            {
                string _temp;
                _temp = "E";
                return _temp;
            }
        }

        /// <summary>
        /// A standard room with a non-empty Note gets image 2. Any other record, including
        /// non-standard rooms, gets 99.
        /// </summary>
        public override int GetImageIndex(DBRecord oItem)
        {
            int _temp;
            if (oItem.IsInstanceOf("STANDARDROOM") && !(((StandardRoom)(oItem)).Note).Empty())
                _temp = 2;
            else
                _temp = 99;
            return _temp;
        }

        [ClipperCallingConvention(new string[] { "oME" })]
        public override Usual MenuInit(params Usual[] a)
        {
            Usual _temp;
            // oME is the first argument, or NIL when none is passed. Its "Menu" variable is read
            // late-bound.
            Usual oME = ((a != null && a.Length >= 1) ? a[0] : Usual._NIL);

            _Menu oMenu = (_Menu)Usual.ToObject(IVarGet(Usual.ToObject(oME), "Menu"));

            // With no selection, all six items are disabled. With a selection, the first four
            // follow lHasLimitedPermission, and 1126 and 1090 are enabled either way.
            if (!this.GetSelectedItem().Empty())
            {
                if (lHasLimitedPermission)
                {
                    oMenu.EnableItem(1137);//Cut
                    oMenu.EnableItem(1138);//Copy
                    oMenu.EnableItem(1383);//Paste
                    oMenu.EnableItem(1163);//Delete
                }
                else
                {
                    //Disable all actions
                    oMenu.DisableItem(1137);//Cut
                    oMenu.DisableItem(1138);//Copy
                    oMenu.DisableItem(1383);//Paste
                    oMenu.DisableItem(1163);//Delete
                }
                oMenu.EnableItem(1126);//Ren.
                oMenu.EnableItem(1090);//Red.
            }
            else
            {
                //Nothing is selected, so disable all actions
                oMenu.DisableItem(1137);//Cut
                oMenu.DisableItem(1138);//Copy
                oMenu.DisableItem(1383);//Paste
                oMenu.DisableItem(1163);//Delete
                oMenu.DisableItem(1126);//Ren.
                oMenu.DisableItem(1090);//Red.
            }

            _temp = Usual._NIL;
            return _temp;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void PopulateImageList(params Usual[] a)
        {

            // Builds a 16×16 image list. The two icons are added in order, and the list replaces
            // the ListView's small images each time this runs.
            ImageList oImages = new ImageList(
                1,
                new Dimension(16, 16), Usual._NIL,
                33
                );

            oImages.Add(new Vulcan.VO.Icon(5));
            oImages.Add(new Vulcan.VO.Icon(new Resource_Files.Resource_IDT_NOTE()));

            oImages.CreateOverlayImage(10, 1);
            ListView.SmallImageList = oImages;

        }

        public override string _BuildQuery(LevelItem oLevel, Vulcan.__Array aOnlyRooms, SearchViewWindowResult oAdvancedSearchRes, __Array aParams)
        {
            string _temp;
            string locQuery = "";
            string locSearchString = "";

            QueryPartsResult decodedResult = null;
            // Search options are turned into extra SELECT, FROM and LEFT FROM fragments. When the
            // result is empty, none of them are added.
            decodedResult = _BuildQueryParts(oAdvancedSearchRes);

            locQuery = "SELECT * " + ((decodedResult.Empty()) ? "" : decodedResult.SelectPart) + " FROM standard_room r ";
            if (!decodedResult.Empty())
            {
                locQuery += decodedResult.FromPart;
                // FROM parameters must go in before LEFT FROM parameters because their
                // placeholders come first in the SQL.
                Library.Functions.AAppend(aParams, decodedResult.FromParams);
            }
            if (!decodedResult.Empty())
            {
                locQuery += decodedResult.LeftFromPart;
                Library.Functions.AAppend(aParams, decodedResult.LeftFromParams);
            }

            // TemplateType returns "E" here, so the else branch adds two parameters: the type,
            // then the list type id.
            if (((Usual)TemplateType).Empty())
            {
                /* The nil template is left, so use nil criteria */
                locQuery += " WHERE r.template_type IS NULL ";
            }
            else
            {
                locQuery += " WHERE r.template_type = ? AND r.equipment_list_type_id = ? ";
                AAdd(aParams, TemplateType);
                AAdd(aParams, oEquipmentListType.Id);
            }

            if (!cSearchClause.Empty())
            {
                // '*' wildcards become SQL '%', and the term is wrapped in '%'. For example,
                // "ab*c" becomes "%ab%c%". The same value is added three times, once for each
                // ILIKE placeholder.
                locSearchString = StrTran((Usual)cSearchClause, "*", "%");


                locQuery += "AND (r.room_func_no ILIKE ? OR r.name ILIKE ? OR r.room_note ILIKE ?)";
                AAdd(aParams, "%" + locSearchString + "%");
                AAdd(aParams, "%" + locSearchString + "%");
                AAdd(aParams, "%" + locSearchString + "%");
            }



            if (!aOnlyRooms.Empty())
            {
                // Makes one placeholder per room. With 3 rooms, Replicate adds 2 " OR r.id=?"
                // after the first, giving three placeholders.
                locQuery += " AND (r.id=? " + Replicate(" OR r.id=?", ALen(aOnlyRooms) - 1) + ")";
                // Appends each room's ID in array order to match those placeholders.
                AEval(aOnlyRooms, new RoomIdParamCodeblock(aParams));
            }

            _temp = locQuery += " ORDER BY r.room_func_no";
            return _temp;
        }

        /// <summary>
        /// Codeblock for AEval that reads the ID variable of the element it is given and appends it
        /// to the shared aParams array.
        /// </summary>
        private sealed class RoomIdParamCodeblock : Vulcan.Codeblock
        {
            private __Array aParams;

            internal RoomIdParamCodeblock(__Array aParams)
                : base(1)
            {
                this.aParams = aParams;
            }

            public override Usual Eval(params Usual[] a)
            {
                // Each element must be an object exposing ID. The value AAdd returns is passed
                // back as the block result.
                return AAdd(aParams, IVarGet(Usual.ToObject(Vulcan.Codeblock._BlockArg(a, 0)), "ID"));
            }
        }

    }

}
