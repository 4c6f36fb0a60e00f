/*
 * Two-pane window for equipment templates. Pane 1 holds the template list for one equipment list
 * type. Pane 2 shows either a default dialog or the article-quantity editor for the chosen
 * template. Selecting a template calls ChangeRoom. OpenDependentRooms opens a separate window
 * listing rooms that depend on the selected template.
 */
using System;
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
using Usual = Vulcan.__Usual;

namespace renraVo
{
    public class EquipmentTemplateWindow : TemplateWindow
    {

        protected StdRoomArticleQuantityWindow oQuantityWin;
        protected DependentEquipmentListWindow oDependentListWindow;
        private EquipmentListType oEquipmentListType;

        [ClipperCallingConvention(new string[] { "oItem" })]
        public override Usual ChangeRoom(params Usual[] a)
        {
            Usual _temp;
            Usual oItem = ((a != null && a.Length >= 1) ? a[0] : Usual._NIL);
            // Does nothing until a quantity window exists. Otherwise an empty item puts a fresh
            // default dialog in pane 2, and a real item shows the quantity window and loads that
            // item into it.
            if (!oQuantityWin.Empty())
            {
                if (oItem.Empty())
                    SetPaneClient(new DialogWindow(__Usual.op_Implicit(this), "IDD_DEFDLG", false), 2);
                else
                {
                    SetPaneClient(__Usual.op_Implicit(oQuantityWin), 2);
                    oQuantityWin.FillDataItemSavingFirst(oItem);
                }
                // The list link is set again on every call, so the quantity window always points
                // at the current list.
                oQuantityWin.ListWindow = oListWindow;
            }

            _temp = Usual._NIL;
            return _temp;
        }

        public EquipmentTemplateWindow(Vulcan.VO.Window oOwner, Project oProject, EquipmentListType oEquipmentListType)
            : base(oOwner, oProject)
        {
            this.oEquipmentListType = oEquipmentListType;
            // The selector needs the list type so its queries and new records are limited to it.
            oListWindow = new EquipmentTemplateSelectorWindow(this, oProject, oEquipmentListType);
            SetPaneClient(__Usual.op_Implicit(oListWindow), 1);
            oListWindow.Show();

            throw new Exception("No longer working code");
        }

        [ClipperCallingConvention(new string[] { })]
        public override void OpenDependentRooms(params Usual[] a)
        {

            // Acts only when a record is selected. The new window is owned by this window's owner,
            // not by this window.
            if (!oListWindow.GetSelectedDBRecord().Empty())
            {
                Library.Functions.ShowWaitCursor();
                DependentEquipmentListWindow oDependentListWindow = new DependentEquipmentListWindow(this.Owner, oProject, oEquipmentListType);
                StandardRoom oStandardRoom = (StandardRoom)oListWindow.GetSelectedDBRecord();
                oDependentListWindow.ChangeRoom(oStandardRoom);
                oDependentListWindow.Size = new Dimension(800, 400);
                // Caption is the localised label, then ": ", then the number and name. For
                // example, it might read "…: 101 - Office".
                oDependentListWindow.Caption =
                    (Usual)(Languages.Language.GetLang("LANG_EQUIPMENT_DEPENDENT_ROOMS") + ": "
                    + oStandardRoom.RoomFunctionNumber + " - " + oStandardRoom.Name);

                oDependentListWindow.Show();

                Library.Functions.ShowNormalCursor();
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual Usual SendCloseWindow(params Usual[] a)
        {
            // Ends the window and returns NIL, following the late-bound calling style.
            this.EndWindow();

            Usual _temp;
            _temp = Usual._NIL;
            return _temp;
        }
    }

}
