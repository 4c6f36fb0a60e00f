/*
 * Split-button controller for save actions that keeps track of which save method was used last.
 * Draw subscribes it to the project's change list manager for session change list updates, and
 * ButtonDestroyed unsubscribes it. SaveMethodCalled records each save method, and the two
 * properties read that record.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

public class SaveChangeListSplitButtonController : SplitButtonController
{
    protected __Symbol symLastSaveType;

    public SaveChangeListSplitButtonController(params __Usual[] args) : base(args)
    {
    }

    public override void ButtonDestroyed(PushButton oPB)
    {
        base.ButtonDestroyed(oPB);

        // Both project and manager are checked because teardown may run when either is empty; Draw
        // makes no such check.
        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oProject)))
        {
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oProject.ChangeListManager)))
            {
                ChangeListManager oChangeListManager;
                oChangeListManager = (ChangeListManager)oProject.ChangeListManager;
                oChangeListManager.UnsubscribeToSessionChangelistUpdates(this);
            }
        }
    }

    public override void Draw(Window oOwner, Point oPoint, Dimension oDimension)
    {
        base.Draw(oOwner, oPoint, oDimension);

        ChangeListManager oChangeListManager;
        oChangeListManager = (ChangeListManager)oProject.ChangeListManager;
        oChangeListManager.SubscribeToSessionChangelistUpdates(this);
        // The starting value is the symbol on the main button's label, which is whichever default
        // the base Draw picked from the saved preference or the first option.
        symLastSaveType = (__Symbol)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMainButton.HyperLabel), "NameSym");
    }

    public virtual void SaveMethodCalled(__Symbol symMethodName)
    {
        // Only plain save and change list save become the button's default; any other symbol, such
        // as a note save, is recorded below but leaves the main button as it was.
        if (symMethodName == new __Symbol("BUTTONSAVE") || symMethodName == new __Symbol("BUTTONSAVECHANGELIST"))
        {
            SetDefaultAction(symMethodName);
        }

        symLastSaveType = symMethodName;
    }

    public virtual bool SaveUsingChangeList
    {
        get
        {
            return symLastSaveType == new __Symbol("BUTTONSAVECHANGELIST");
        }
    }

    public virtual bool SaveUsingLogNote
    {
        get
        {
            // Reading this property uses up the note state: after one true result the record is
            // reset to BUTTONSAVE, so a second read returns false.
            if (symLastSaveType == new __Symbol("BUTTONSAVENOTE"))
            {
                symLastSaveType = new __Symbol("BUTTONSAVE");
                return true;
            }

            return false;
        }
    }
}
