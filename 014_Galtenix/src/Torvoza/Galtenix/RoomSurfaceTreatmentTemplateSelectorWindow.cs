/*
 * Lists the room surface treatment templates. Users with ReadWrite RoomSurfaceTreatmentRights may
 * copy or delete them, and menu items are enabled according to whether something is selected. It
 * mirrors the RFP selector but uses its own rights check, template code S and menu item IDs.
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
    public class RoomSurfaceTreatmentTemplateSelectorWindow : TemplateSelectorWindow
    {
        public RoomSurfaceTreatmentTemplateSelectorWindow(TemplateWindow oOwner, Project oProject) : base(oOwner, oProject) { }

        /// <summary>
        /// Requires both a selected standard room and ReadWrite surface treatment rights; otherwise
        /// nothing happens.
        /// </summary>
        public virtual void CopyCoveringTemplate()
        {
            if (!Functions.Empty(this.oSelectedStandardRoom) && this.oProject.User.RoomSurfaceTreatmentRights == Domain.PermissionLevel.ReadWrite)
            {
                this.CopyTemplate(oSelectedStandardRoom.ID, oSelectedStandardRoom.Name);
            }
        }

        /// <summary>
        /// Without ReadWrite rights the request is dropped. The arguments are not passed on to the
        /// inherited Delete.
        /// </summary>
        public override void Delete(params __Usual[] _args)
        {
            if (this.oProject.User.RoomSurfaceTreatmentRights == Domain.PermissionLevel.ReadWrite)
            {
                base.Delete();
            }
        }

        public override String TemplateType
        {
            get
            {
                return "S";
            }
        }

        /// <summary>
        /// Checks GetSelectedItem rather than a selected DB record. Item 1181 stays enabled whether
        /// or not something is selected, while the other four are enabled only with a selection.
        /// </summary>
        public override __Usual MenuInit(params __Usual[] _args)
        {
            __Usual oME = _args != null && _args.Length > 0 ? _args[0] : __Usual._NIL;
            _Menu oMenu = (_Menu)Functions.IVarGet(oME.GetObject(), "Menu").GetObject();
            if (!Functions.Empty(this.GetSelectedItem()))
            {
                ((Menu)oMenu).EnableItem(1181);
                ((Menu)oMenu).EnableItem(1182);
                ((Menu)oMenu).EnableItem(1382);
                ((Menu)oMenu).EnableItem(1183);
                ((Menu)oMenu).EnableItem(1126);
            }
            else
            {
                ((Menu)oMenu).EnableItem(1181);
                ((Menu)oMenu).DisableItem(1182);
                ((Menu)oMenu).DisableItem(1382);
                ((Menu)oMenu).DisableItem(1183);
                ((Menu)oMenu).DisableItem(1126);
            }
            return __Usual._NIL;
        }
    }
}
