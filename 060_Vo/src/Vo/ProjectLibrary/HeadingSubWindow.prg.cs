/*
 * Heading page that shows a localized title and, below it, a subtitle for the loaded item.
 * DrawControls creates the heading text once and sets DrawSize to the canvas width and room for
 * two lines. Load fills the text and therefore needs DrawControls to have run first, or oHeading
 * is still null.
 */
#pragma warning disable 1591

namespace Vo.ProjectLibrary
{
    using global::System.Runtime.InteropServices;
    using global::Vulcan;
    using global::Vulcan.Internal;
    using global::Torvoza.Galtenix.Classes;

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class HeadingSubWindow : TabDialogPage
    {
    	public HeadingSubWindow(params Vulcan.__Usual[] args) : base(args) { }
        protected Vulcan.VO.FixedText oHeading;
        protected Vulcan.VO.Dimension oDrawSize;

        [ClipperCallingConvention(new string[] { })]
        public override void DrawControls(params __Usual[] paParams)
        {
            Vulcan.VO.Font oFont;
            Vulcan.VO.Dimension oSize;

            // Later calls return at once, so the heading control is created only once.
            if (!VulcanRTFuncs.Functions.Empty((__Usual)oHeading))
            {
                return;
            }

            oFont = new Vulcan.VO.Font(13);

            oHeading = new Vulcan.VO.FixedText(this, -1, new Vulcan.VO.Point(), new Vulcan.VO.Dimension(), "");
            oHeading.ControlFont = oFont;
            oHeading.OwnerAlignment = 10;
            oHeading.SetStyle(1u, true);
            oHeading.Show();

            oSize = global::Library.Functions.GetDisplayTextSize("dummytext", oFont);
            // The height is twice that of one sample line in the heading font, leaving room for
            // the title and the subtitle.
            oDrawSize = new Vulcan.VO.Dimension(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width"), oSize.Height * 2);
        }

        public virtual Vulcan.VO.Dimension DrawSize
        {
            get { return oDrawSize; }
        }

        public override bool Load(FieldDataManager oFieldDataManager, bool lForceReload)
        {
            DBItem oItem;
            RoomLevel oRoomLevel;
            string cSubtitle;

            cSubtitle = "";

            oItem = oFieldDataManager.Item;
            // A RoomLevel shows "FullNo - Name", and a room-level top item shows its Name; any
            // other item leaves the subtitle empty.
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oItem), "ROOMLEVEL"))
            {
                oRoomLevel = (RoomLevel)oItem;
                cSubtitle = oRoomLevel.FullNo + " - " + ((DBRecord)oRoomLevel).Name;
            }
            else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oItem), "ROOMLEVELTOPITEM"))
            {
                cSubtitle = ((DBRecord)oItem).Name;
            }

            // The subtitle goes on a second line after CR LF.
            oHeading.TextValue = Languages.Language.GetLang("LANG_FUNCTION_PROGRAM") + "\r\n" + cSubtitle;

            // Returns true whatever the item, even when no subtitle was found.
            return true;
        }
    }
}
