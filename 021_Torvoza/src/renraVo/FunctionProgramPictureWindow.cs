/*
 * Keeps the edited tree level's image flag in step with the picture list. After each base add or
 * delete, HasImages is set from the image count, and the owner is sent NOTIFY with
 * UPDATETREELEVELITEM and that level.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vulcan.Runtime;
using Torvoza.Galtenix.Classes;
using System.Runtime.InteropServices;
using static VulcanRTFuncs.Functions;

namespace renraVo
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class FunctionProgramPictureWindow : Vo.ProjectLibrary.PictureWindow
    {
    	public FunctionProgramPictureWindow(params Vulcan.__Usual[] args) : base(args) { }

        public virtual void _UpdateImageStatusInTree(params __Usual[] a)
        {

            // Nothing happens unless the owner has a NOTIFY method and the loaded item is a
            // GroupElementCacheContainerLevel.
            if (IsMethod(__Usual.ToObject(this.Owner), "NOTIFY") && (IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oItem), "GROUPELEMENTCACHECONTAINERLEVEL")))
            {
                GroupElementCacheContainerLevel oLevel =
                    (GroupElementCacheContainerLevel)oItem;

                // True while at least one image remains; the element window reads this flag to
                // decide whether to open the picture window.
                oLevel.HasImages = ALen(this.aImages) > 0;
                Send(this.Owner, new __Symbol("NOTIFY"), new __Symbol("UPDATETREELEVELITEM"), Vulcan.__Usual.op_Implicit(oLevel));
            }


        }

        public override void DeleteImage()
        {
            base.DeleteImage();
            this._UpdateImageStatusInTree();
        }

        public override void AddImage(params __Usual[] a)
        {
            base.AddImage(a);
            this._UpdateImageStatusInTree();
        }



    }
}
