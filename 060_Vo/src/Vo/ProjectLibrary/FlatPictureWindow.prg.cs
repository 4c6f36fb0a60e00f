using FabPaintLib = EvmeTro.FabPaintLib;
#pragma warning disable 1591

namespace Vo.ProjectLibrary
{
    using global::System.Runtime.InteropServices;
    using global::Vulcan;
    using global::Vulcan.Internal;
    using global::Torvoza.Galtenix.Classes;

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class FlatPictureWindow : PictureWindow
    {
        protected Vulcan.VO.Dimension oDrawSize;
        protected int nPosition;

        [ClipperCallingConvention(new string[] { "aFiles" })]
        public override void _AddImages(params __Usual[] paFiles)
        {
            __Usual aFiles = default(__Usual);
            if (paFiles != null && paFiles.Length > 0)
            {
                aFiles = paFiles[0];
            }

            // The base call fills aImages first, so the emptiness check below sees the new set.
            base._AddImages(aFiles);
            if (!VulcanRTFuncs.Functions.Empty((__Usual)aImages))
            {
                oDrawSize = new Vulcan.VO.Dimension(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.Size), "Width"), 500);
                // The owner is asked to re-layout at nPosition because the height just changed.
                // Position must be set before this runs, or the panel is placed at 0.
                VulcanRTFuncs.Functions.__InternalSend(Owner, "ResizeAndMove", new __Usual[] { nPosition });
            }
        }

        public virtual Vulcan.VO.Dimension DrawSize
        {
            get { return oDrawSize; }
        }

        [ClipperCallingConvention(new string[] { })]
        public override void ShowImageFullSize(params __Usual[] paParams)
        {
            FabPaintLib oTempImage;
            ImageWindow oImage;

            // Only a valid image opens a full-size window. The window gets a copy, so closing it
            // leaves the panel's image alone.
            oTempImage = oImgControl.Image;
            if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oTempImage)) && oTempImage.IsValid)
            {
                oImage = new ImageWindow(oProject.ShellWindow, oTempImage.Copy(0));
                oImage.Caption = this.Caption + " [" + Languages.Language.GetLang("LANG_PICTURE") + " " + VulcanRTFuncs.Functions.AsString(nSelectedImage) + "]";
                oImage.Show();
            }
        }

        public override bool Load(FieldDataManager oFieldDataManager, bool lForceReload)
        {
            bool lReturn;

            lReturn = base.Load(oFieldDataManager, lForceReload);

            if (!VulcanRTFuncs.Functions.Empty((__Usual)aImages))
            {
                oDrawSize = new Vulcan.VO.Dimension(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.Size), "Width"), 500);
            }
            else
            {
                oDrawSize = new Vulcan.VO.Dimension(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.Size), "Width"), 80);
            }
            // The owner is re-laid out on every load, including one that found no images, so a
            // shrink to 80 also takes effect.
            VulcanRTFuncs.Functions.__InternalSend(Owner, "ResizeAndMove", new __Usual[] { nPosition });

            return lReturn;
        }

        public override int Position
        {
            set { nPosition = value; }
        }
    }
}
