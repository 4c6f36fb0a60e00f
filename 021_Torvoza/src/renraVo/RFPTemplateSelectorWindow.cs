/*
 * Lists room templates, which are standard rooms of template type "R". Copy and delete here are
 * gated on the user's room rights, while the equipment selector uses equipment rights. Unlike the
 * equipment list, the menu does not check permission: any selection enables its edit items. Image
 * choice and image-list setup follow the same pattern as the equipment selector.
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
using Usual = Vulcan.__Usual;

namespace renraVo
{
    public class RFPTemplateSelectorWindow : TemplateSelectorWindow
    {

        public virtual void CopyRDSTemplate()
        {
            // Copies only when a template is selected and the user has ReadWrite room rights.
            // Otherwise it does nothing.
            if (!oSelectedStandardRoom.Empty() && oProject.User.RoomRights == Domain.PermissionLevel.ReadWrite)
                CopyTemplate(oSelectedStandardRoom.ID, oSelectedStandardRoom.Name);
        }        

        [ClipperCallingConvention(new string[] { })]
        public override void Delete(params Usual[] a)
        {
            // Without ReadWrite room rights, delete is silently skipped.
            if (oProject.User.RoomRights == Domain.PermissionLevel.ReadWrite)
            {
                base.Delete();
            }
        }

        public override string TemplateType
        {
            get
            {
                string _temp;
                _temp = "R";
                return _temp;
            }
        }

        public override int GetImageIndex(DBRecord oItem)
        {
            int _temp;
            // Templates with a non-empty Note get image 2, and everything else gets 99.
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
            Usual oME = ((a != null && a.Length >= 1) ? a[0] : Usual._NIL);
            _Menu oMenu = (_Menu)Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Usual.ToObject(oME), "Menu"));

            // Checks the selected database record. Any selection enables all five items, and no
            // selection disables all five.
            if (!this.GetSelectedDBRecord().Empty())
            {
                oMenu.EnableItem(1128);//Cut
                oMenu.EnableItem(1129);//Copy
                oMenu.EnableItem(1384);//Paste
                oMenu.EnableItem(1164);//Delete
                oMenu.EnableItem(1126);//Ren.
            }
            else
            {
                //Nothing is selected, so disable all actions
                oMenu.DisableItem(1128);//Cut
                oMenu.DisableItem(1129);//Copy
                oMenu.DisableItem(1384);//Paste
                oMenu.DisableItem(1164);//Delete
                oMenu.DisableItem(1126);//Ren.
            }

            _temp = Usual._NIL;
            return _temp;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void PopulateImageList(params Usual[] a)
        {
            // Same 16×16 list as the equipment selector. Two icons are added in order, then the
            // list is assigned to the ListView.
            ImageList oImages = new ImageList(
                1,
                new Dimension(16, 16), Usual._NIL,
                33
                );

            oImages.Add(new Vulcan.VO.Icon(5));
            oImages.Add(new Vulcan.VO.Icon(new Resource_IDT_NOTE()));
            oImages.CreateOverlayImage(10, 1);
            ListView.SmallImageList = oImages;
        }


    }

}
