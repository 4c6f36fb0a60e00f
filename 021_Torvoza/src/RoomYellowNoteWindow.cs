/*
 * A yellow note editor bound to one room's Note text. Load binds a room and copies its note into
 * the edit control, and HasChanged compares the control with the room. Save writes the text back
 * and saves the room only when the two differ. On close, unsaved edits are either saved or
 * reverted, as the user chooses.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using System.Windows.Forms;
using Vulcan.VO;
using Vo.ProjectLibrary;
using Vulcan.VO;
using Vo.Library;
using Vo.Library;

[System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=CharSet.Auto)]
public partial class RoomYellowNoteWindow : YellowLabelWindow
{
    public RoomYellowNoteWindow(params Vulcan.__Usual[] args) : base(args) { }

    
    public virtual   bool  HasChanged
    {
        get
        {
            // False when no room is bound, so Save and QueryClose then do nothing.
            return !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom)) && !Library.Functions.StrEquals((string)this.oMLE.TextValue, oRoom.Note);
        }
    }
    
    
    [ClipperCallingConvention("oE")]
    public override   __Usual  QueryClose (params __Usual[] args) 
        
    {
        
        if (this.HasChanged)
        {
            if (Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Languages.Language.GetLang("LANG_DATA_CHANGED_DESC"), this))
            {
                this.Save();
            }
            else
            {
                this.Load(this.oRoom, true);
            }
        }
        
        // Always true, so closing is never refused; the question only decides between saving and
        // reverting.
        return true;
        
    }
    
    #pragma warning disable 1591
    protected Torvoza.Galtenix.Classes.AbstractRoom oRoom;
        public virtual  bool  Load (Torvoza.Galtenix.Classes.AbstractRoom  oRoom, bool lForceReload) 
        
    {
        
        // An empty room clears the text and the previous oRoom reference.
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom)))
        {
            this.oRoom = null;
            this.oMLE.TextValue = "";
            return false;
        }
        
        // Loading the same room again without lForceReload keeps the current text, so unsaved
        // edits survive a repeated Load; QueryClose forces a reload to revert them.
        if ((this.oRoom != oRoom || lForceReload))
        {
            this.oRoom = oRoom;
            this.oMLE.TextValue = this.oRoom.Note;
        }
        
        return true;
        
    }
    
    #pragma warning restore 1591
    [ClipperCallingConvention()]
    #pragma warning disable 1591
    public override   __Usual  Save (params __Usual[] args) 
        
    {
        
        // Returns true only when text was written. When the text is unchanged or no room is bound,
        // it returns false without touching the room.
        if (this.HasChanged)
        {
            oRoom.Note = (string)this.oMLE.TextValue;
            oRoom.Save();
            return true;
        }
        else
        {
            return false;
        }
        
    }
    #pragma warning restore 1591
}
