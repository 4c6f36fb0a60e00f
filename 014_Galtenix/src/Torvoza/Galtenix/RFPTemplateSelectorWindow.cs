/*
 * Lists the room templates and controls what the user may do with them. CopyRDSTemplate and Delete
 * only hand off to the inherited CopyTemplate and Delete when the user's RoomRights is ReadWrite.
 * MenuInit enables or disables menu items depending on whether a record is selected.
 * PopulateImageList and GetImageIndex supply the list view's small images and the index for each
 * item.
 */
using System;
using Vulcan;
using Functions = VulcanRTFuncs.Functions;
using Vulcan.VO;
using Vulcan.Internal;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;
using TemplateSelectorWindow = Torvoza.Galtenix.Desktop.TemplateSelectorWindow;
using TemplateWindow = Torvoza.Galtenix.Desktop.TemplateWindow;

namespace Torvoza.Galtenix
{
    public class RFPTemplateSelectorWindow : TemplateSelectorWindow
    {
        public RFPTemplateSelectorWindow(TemplateWindow oOwner, Project oProject) : base(oOwner, oProject) { }

        /// <summary>
        /// Does nothing when no standard room is selected or the user lacks ReadWrite room rights.
        /// Otherwise it copies using the selected room's ID and Name.
        /// </summary>
        public virtual void CopyRDSTemplate()
        {
            if (!Functions.Empty(oSelectedStandardRoom) && this.oProject.User.RoomRights == Domain.PermissionLevel.ReadWrite)
            {
                this.CopyTemplate(oSelectedStandardRoom.ID, oSelectedStandardRoom.Name);
            }
        }

        /// <summary>
        /// Without ReadWrite room rights the call is silently dropped. With them the inherited
        /// Delete runs, but the arguments received here are not passed on to it.
        /// </summary>
        public override void Delete(params __Usual[] _args)
        {
            if (this.oProject.User.RoomRights == Domain.PermissionLevel.ReadWrite)
            {
                base.Delete();
            }
        }

        /// <summary>
        /// Fixed code reported as this selector's template type; the surface treatment selector in
        /// this document reports S instead.
        /// </summary>
        public override String TemplateType
        {
            get
            {
                return "R";
            }
        }

        /// <summary>
        /// A StandardRoom with a non-empty Note gets index 2. A room without a note, or any other
        /// kind of record, falls through to 99.
        /// </summary>
        public override Int32 GetImageIndex(DBRecord oItem)
        {
            if (Functions.IsInstanceOf(oItem, "STANDARDROOM"))
            {
                StandardRoom oStandardRoom = (StandardRoom)oItem;

                if (!Functions.Empty(oStandardRoom.Note))
                {
                    return 2;
                }
            }

            return 99;
        }

        /// <summary>
        /// Item 1128 is enabled in both branches, so it stays available when nothing is selected.
        /// The other four items are enabled only while a record is selected.
        /// </summary>
        public override __Usual MenuInit(params __Usual[] _args)
        {
            __Usual oME = _args != null && _args.Length > 0 ? _args[0] : __Usual._NIL;
            _Menu oMenu = (_Menu)Functions.IVarGet(oME.GetObject(), "Menu").GetObject();
            if (!Functions.Empty(this.GetSelectedDBRecord()))
            {
                ((Menu)oMenu).EnableItem(1128);
                ((Menu)oMenu).EnableItem(1129);
                ((Menu)oMenu).EnableItem(1384);
                ((Menu)oMenu).EnableItem(1164);
                ((Menu)oMenu).EnableItem(1126);
            }
            else
            {
                ((Menu)oMenu).EnableItem(1128);
                ((Menu)oMenu).DisableItem(1129);
                ((Menu)oMenu).DisableItem(1384);
                ((Menu)oMenu).DisableItem(1164);
                ((Menu)oMenu).DisableItem(1126);
            }
            return __Usual._NIL;
        }

        /// <summary>
        /// Builds a new 16x16 image list holding two icons, the second taken from the note
        /// resource, and replaces the list view's SmallImageList with it.
        /// </summary>
        public virtual void PopulateImageList(params __Usual[] _args)
        {
            ImageList oList = new ImageList(1, new Dimension(16, 16), __Usual._NIL, 33);
            oList.Add(new Icon(5));
            oList.Add(new Icon(new Resource_IDT_NOTE()));
            oList.CreateOverlayImage(10, 1);
            this.ListView.SmallImageList = oList;
        }
    }
}
